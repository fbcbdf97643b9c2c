/*
 * Editor panel that lists a robot's anims as 3D buttons and opens the clicked one in TimeAnimUI,
 * moving a highlight rectangle onto that button. timeAnims[0] is the move anim and timeAnims[1]
 * the super, each with its own button; the remaining anims map to animButtons.
 */
using UnityEngine;

public class AnimSetUI : MonoBehaviour
{
	
	AnimSet m_AnimSet;
	public AnimSet animSet {
		private get{ return m_AnimSet;}
		set {
            m_AnimSet = value;
            // Button i shows timeAnims[i+2], so timeAnims needs at least animButtons.Length + 2
            // entries.
            for (int i = 0; i < animButtons.Length; ++i)
            {
                animButtons[i].obj = animSet.timeAnims[i+2];
                animButtons[i].onClick = OnClickButton;
            }
		}
	}
	
	public static AnimSetUI Instance {
		get;
		private set;
	}
	
    Vector3 rectTexOff;
	public Button3D[] animButtons;
	public Button3D moveAnimBtn;
    public Button3D superAnimBtn;
	void Awake ()
	{
		Instance = this; 
        
        moveAnimBtn.onClick = OnClickMoveAnim;
        superAnimBtn.onClick = OnClickSuperAnim;
        
        // The panel's offset from the first button, reused by SetRectPos to place it the same way
        // beside any clicked button.
        rectTexOff = transform.localPosition - animButtons[0].transform.localPosition;
		Show (false);
	}
	void OnClickButton (Button3D button)
	{
		TimeAnimUI.Instance.ShowAnim ((TimeAnim)button.obj);
        SetRectPos(button);
	}
    void SetRectPos(Button3D b)
    {
        transform.localPosition = b.transform.localPosition + rectTexOff;
    }
    void OnClickMoveAnim(Button3D b)
    {
        if (animSet.timeAnims[0].boolAttack)
            Debug.LogError("not move anim");
        TimeAnimUI.Instance.ShowAnim (animSet.timeAnims[0]);
        SetRectPos(moveAnimBtn);
    }

    void OnClickSuperAnim(Button3D b)
    {
        if(!animSet.timeAnims[1].boolSuper)
        Debug.LogError("not super anim");

        TimeAnimUI.Instance.ShowAnim(animSet.timeAnims[1]);
        SetRectPos(superAnimBtn);
    }

	public void Show (bool b)
	{
		if( b)
			OnClickButton (animButtons[0] );
		else if(TimeAnimUI.Instance)
			TimeAnimUI.Instance.ShowAnim (null);
			
		this.enabled = b;
		transform.parent.gameObject.SetActiveRecursively (b);
	}

}
