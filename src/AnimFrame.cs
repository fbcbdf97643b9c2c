/*
 * One keyframe of a TimeAnim: a time plus one JointState per recorded joint, kept in the same
 * order as the anim's joint list. RecordCurrentState copies the live rotations in and
 * ResetAllJointToRecord pushes them back. The Notify methods keep the list aligned as joints are
 * added or removed.
 */
using UnityEngine;
using System.Collections.Generic;
using BECodeLib;

public class AnimFrame
{
	private float m_time;
	public List<JointState> allJoints;
	TimeAnim anim;
	public AnimFrame ()
	{
	}
	public float time {

		get { return m_time;}
		// Clamped to 0..5 seconds, so 7 becomes 5 and -1 becomes 0. Initial writes m_time directly
		// and skips this clamp.
		set {
			m_time = value;
			m_time = Mathf.Min (m_time, 5f);
			m_time = Mathf.Max (m_time, 0);
		}
	}
	
	public void Initial (float time, TimeAnim anim)
	{
		this.anim = anim;
		m_time = time;
		allJoints = new List<JointState> ();
		
	}
	
	// capture the rotation of all joints in current frame
	public void RecordCurrentState ()
	{
		allJoints.Clear ();
		foreach (Rotator j in anim.allJoints) {
			JointState state = new JointState ();
			state.Initial (j);
			allJoints.Add (state);
		}
	}
	// reset all the joints in animset to the time of this frame
	public void ResetAllJointToRecord ()
	{
		for (int i = 0; i < allJoints.Count; ++i) {
			anim.allJoints [i].rotation = allJoints [i].rotation;
		}
	}
	
	public void NotifyAddJoint (Rotator joint)
	{
		JointState state = new JointState ();
		state.Initial (joint);
		allJoints.Add (state);
	}
	public void NotifyDelJoint (int index)
	{
		allJoints.RemoveAt (index);
	}

	public void Save (BECode be)
	{
		//frame: 
		//		frame.time
		//		joints (num)  
		//			joint index
		be.AddNode ("frame", m_time);
		be.GetLastSon ();
		be.AddNode ("joints", (byte)0);
		be.GetLastSon ();
		// Child node i gets the state at the position whose Rotator.index equals i, so output
		// follows joint indices rather than list order. For example, if the Rotator at position 1
		// has index 0, node "0" gets allJoints[1].angle.
		for (int i = 0; i < anim.allJoints.Count; ++i) {
			bool foundJoint = false;
			for (int j = 0; j < anim.allJoints.Count; ++j) {
				if (anim.allJoints [j].index == i) {
					be.AddNode (i.ToString (), allJoints [j].angle);
					foundJoint = true;
					break;	
				}
			}
            if(!foundJoint)
            {
                Debug.LogError("cant find joint index" + i);
            }
		}
		// Climbing back to "frames" leaves the cursor where the next frame's node is appended.
		be.ToParent ("frame");
		be.ToParent ("frames");
	}

	public void Load (BECode be)
	{
		be.GetSon ("joints");
		for (int i = 0; i < be.GetSonNum (); ++i) {
			be.GetSon (i);
			JointState state = new JointState ();
			Vector3 angle;
			be.Read (out angle);
			state.angle = angle;
			allJoints.Add (state);
			be.ToParent ("joints");
		}
		be.ToParent ("frame");
	}
}

/// <summary>
/// Holds one joint's rotation as both Euler angles and a quaternion; each setter recomputes the
/// other form so the two stay in sync.
/// </summary>
public class JointState
{
	Quaternion m_q;
	Vector3 m_angle;
	public JointState ()
	{
	}
	public void Initial (Rotator j)
	{
		rotation = j.rotation;
	}
	
	public Vector3 angle {
		get { return m_angle;} 
		set {
			m_angle = value;
			m_q = Quaternion.Euler (value);
		}
	}
	public Quaternion rotation {
		get{ return m_q; }
		set {
			m_q = value;
			m_angle = value.eulerAngles;
		}
	}
}
