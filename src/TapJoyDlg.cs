/*
 * One-button message dialog. Show sets the text and activates the button, text and backgrounds
 * through SetTapJoyDlg. OK disables the component, whose OnDisable hides them again, and then
 * calls cbOnOK.
 */
using UnityEngine;

public class TapJoyDlg : MonoBehaviour 
{
	public static TapJoyDlg Instance{get;private set;}
	public delegate void CBOnButtn();
	
	public Button3D okBtn;
    public UnityEngine.TextMesh content;

    public GameObject blackBack;
    public GameObject back;

    public bool showOrHide;
	
	public CBOnButtn cbOnOK;
	
	void Awake()
	{
		Instance = this;
		
		okBtn.onClick = (noparam)=>{
			// Disabling first hides the dialog before cbOnOK runs, so a callback that calls Show
			// leaves it visible.
			enabled = false;
			cbOnOK();
		};
	}

    public TapJoyDlg Show(string content)
    {      
        enabled = true;
        SetTapJoyDlg(true);
		
		this.content.text = content;
		return this;
	}

    public void SetTapJoyDlg(bool show)
    {
        okBtn.gameObject.SetActiveRecursively(show);
        content.gameObject.active = show;

        blackBack.active = show;
        back.active = show;

        showOrHide = show;
    }

    void OnDisable()
    {
        SetTapJoyDlg(false);
    }
}
