/*
 * Scene-wide holder, reached through Instance, for shared prefabs, sounds, physics materials,
 * cameras and fixed growth factors. It also runs in the editor because of ExecuteInEditMode.
 */
using UnityEngine;

[ExecuteInEditMode] 
public class CommonPrefabs : MonoBehaviour {
		
    //Marcos{
    public float upgradeIncRate{get{return 1.1f;}}
    public float priceExp{get{return 1.15f;}}
    public float coinsExp{get{return 1.05f;}}
    public float pointExp{get{return 1.15f;}}
    public float numIncRate { get { return 2f;  } }//生产数量加倍系数
    //Marcos}
    public GameObject stoneBreakSound;
    public GameObject jointBall;
    public GameObject FingerPoint;
    public HitText hitText;
    public HitParticle hitEffect;
    public AudioClip buttonSound;
    public AudioClip warrningSound;
    public AudioClip superAttackSound;
    public PhysicMaterial lowFrictionPhysxMat;
    public PhysicMaterial dropPhysxMat;
    public GameObject attachPoint;
    public Camera cameraMain;
    public Camera cameraUI;
    public Camera cameraFocusUI;

	public CrossScene crossScene;
    public static CommonPrefabs Instance { get; private set; }
	
	/// <summary>
	/// The main and UI camera fields are replaced with the cameras found at these scene paths, so
	/// inspector values for those two are overwritten; the focus UI camera is left as set.
	/// </summary>
	void Awake(){
        Instance = this;
		crossScene=CrossScene.Instance;
        cameraMain = GameObject.Find("/Camera Container/Main Camera").camera;
        cameraUI = GameObject.Find("/UICamera").camera;
	}
	// Update is called once per frame
	void Update () {
        // Each press of Space toggles the TestCase object once.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (TestCase.Instance.gameObject.active)
                TestCase.Instance.gameObject.SetActiveRecursively(false);
            else
            {
                TestCase.Instance.gameObject.SetActiveRecursively(true);
                TestCase.Instance.enabled = true;
            }
        }
	}
}
