/*
 * Plays the wall's arm and leaf animations: OpenLeafs and CloseArm play all leafs or arms. The
 * private To methods play close clips, show the Walls sphere, or clear MainUI.boolAnimating to
 * mark the end; ToPaintEnd also hides TimeAnimUI.
 */
using UnityEngine; using System.Collections; public class WallEvent : MonoBehaviour {

	public Animation[] arms = new Animation[4];

	public Animation[] leafs = new Animation[8];

	void ToAnim2()

	{

		GameObject.Find("/Scene/Walls/Sphere").renderer.enabled = true;

	}

	public void OpenLeafs()

	{

		foreach (Animation leaf in leafs) { leaf.Play();

		}

	}

	void ToStruct()

	{

		foreach (Animation arm in arms) { arm.Play();

		}

		foreach (Animation leaf in leafs) { leaf.Play("LeafClose");

		}

	}

	void ToScructEnd()

	{

		MainUI.Instance.boolAnimating = false;

	}

	void ToAnimEnd() { MainUI.Instance.boolAnimating = false;

	}

	public void CloseArm()

	{

		foreach (Animation arm in arms)

		{ arm.Play("ArmUp");
		}

	}

	void ToPaint()

	{

		foreach (Animation leaf in leafs) { leaf.Play("LeafClose");

		}

	}

	void ToPaintEnd() {

		MainUI.Instance.boolAnimating = false;

		TimeAnimUI.Instance.Show(false);

	}

	void ToSelectEnd() { MainUI.Instance.boolAnimating = false;

	}

}
