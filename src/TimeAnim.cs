/*
 * Keyframe animation over the recorded Rotator joints under the robot's "Leg" object. Frames stay
 * sorted by time, and each holds one state per joint in allJoints order. Play applies move, fuel
 * and power checks; DoAnim then arms melee weapons and registers this anim as playingAnim.
 * AnimSet.FixedUpdate drives FixedUpdate, which slerps joints between neighbouring frames and
 * calls Stop after the last frame.
 */
using UnityEngine;
using System.Collections.Generic;
using BECodeLib;

public class TimeAnim
{	
    public string name;
	public int index;
	public int jointNum;
    public static float maxTimeLen = 2f;
  
	public AnimSet animSet;
	public Transform foot; //for attack
	public bool boolSuper;
	public bool boolPlaying{get;private set;}
	public List<AnimFrame> frames = new List<AnimFrame> ();
	
	public List<Rotator> allJoints = new List<Rotator> ();
	public KeyCode keyCode = KeyCode.E;
	public bool boolAttack = true;

    public float attackDragRate = 20;
    public float superAttackDragRate = 30;

    public int currentIndex { get; private set; }
    public float currentTime { get; private set; }
	void OnEnable ()
	{
		frames = new List<AnimFrame> ();
		allJoints = new List<Rotator> ();
		boolPlaying = false;
	}
	public void Initial (string name, AnimSet animset)
    {
        this.name = name;
		animSet = animset;
		RecordJoints ();
	}
	// create a new frame at specified time
	public AnimFrame AddFrame (float time)
	{
        if (time > maxTimeLen)
            Debug.LogError("time>maxTimeLen");
		AnimFrame frame = new AnimFrame ();
		frame.Initial (time, this);
		frame.RecordCurrentState ();
		int i = 0;
		//find the frame insert position;
		for (; i<frames.Count; ++i) {
            if (time < frames[i].time)
            {
                break;
            }
		}
		frames.Insert (i , frame);
		return frame;
	}
	public void Delframe (AnimFrame frame)
	{
		frames.Remove (frame);
	}

	public bool IsEnoughFuel ()
	{
		// Length is the last frame's time. A full tank always passes; otherwise the cost is length
		// times AnimFuelCost, so 1.5 s at 10 per second needs 15.
		float animLength = frames[frames.Count-1].time;
		if (animSet.member.fuel >= animSet.member.maxFuel)
			return true;
		return animSet.member.IsEnoughFuel (animLength * animSet.member.AnimFuelCost);
	}
	
	public bool Play ()
	{
		if (!animSet.member.bodyMove.CanMove () && !boolSuper)
			return false;
		
		if (frames.Count <= 1)
			return false;
		
		// A different playing anim is stopped first; replaying the one already playing is refused.
		if (animSet.playingAnim != null ) {
			
			if (animSet.playingAnim == this)
				return false;
			
			animSet.playingAnim.Stop ();
		}
		
		if (boolSuper) {
			
			float animLength = frames[frames.Count-1].time;
			if (!IsEnoughFuel ())
            {
                WarrningUI.Instance.SetText("Not Enough Fuel", true);
				return false;
            }
			
			animSet.member.CostFuel (animLength * animSet.member.AnimFuelCost);
			GameObject.Find ("/Camera Container").audio.PlayOneShot (CommonPrefabs.Instance.superAttackSound);
		} else if (boolAttack ) {
			
			// Low power blocks only the robot shown in RobotUI. At or below 10% of maxPower it is
			// charged another 10% and the attack is refused; other robots play anyway.
			if (animSet.member.power <= animSet.member.maxPower * 0.1f
			    && RobotUI.Instance
			    && RobotUI.Instance.member == animSet.member ) {
				animSet.member.CostPower (animSet.member.maxPower * 0.1f ,0.5f);
                WarrningUI.Instance.SetText("Not Enough Power", true);
				return false;
				
			}
		}

		DoAnim ();

        return true;
	}

    public void DoAnim()
    {
        List<MeleeObj> melees = animSet.member.melees;
       
        if (boolAttack)
        {
            foreach (MeleeObj melee in melees)
            {
                melee.SetCanDamage(this);
                if (boolSuper)
                 {
                    melee.ShowTrail();
                    if (animSet.bodyMove.boolControl && CrossScene.Instance.state == CrossScene.State.Game)
                        TimeManager.Instance.Slow(0.15f, 1f);
                }
            }

            if (boolSuper)
            {
                animSet.member.boolSuper = true; 
            }
            // The attack state lasts the anim's length plus half a second.
            animSet.bodyMove.SetAttacking(frames[frames.Count - 1].time + 0.5f);

            foreach (ShieldLauncher s in animSet.member.shields)
	        {
		        s.Close();
	        }

        }


        // Resetting the cursor makes FixedUpdate start from frame 0. playingNum counts starts and
        // Stop decrements it.
        currentIndex = 0;
        currentTime = 0;
        boolPlaying = true;
        animSet.playingNum++;
        animSet.playingAnim = this;
    }

	public void Stop ()
	{
		List<MeleeObj> melees = animSet.member.melees;
        animSet.playingAnim = null;
        animSet.playingNum--;
        boolPlaying = false;

        if (boolAttack)
        {
            foreach (MeleeObj melee in melees)
            {
                melee.SetCanDamage(null);
                if (boolSuper) melee.HideTrial();
            }

            if (boolSuper)
            {
			    animSet.member.boolSuper = false;
            }

            // Shields reopen only for AI robots, so a player's shields stay closed after an
            // attack.
            if(animSet.member.boolAI)
            foreach (ShieldLauncher s in animSet.member.shields )
	        {
		        s.Open();
	        }           
        }
	
	}
    public void FixedUpdate()
    {
        if (!boolPlaying) return;

        float delta = Time.fixedDeltaTime;

            
        //Blend Stage
        if (currentIndex+1 == frames.Count)
        {
            currentTime += delta;

            if (currentTime >= frames[frames.Count - 1].time + 0.2f || !boolAttack)
                ++currentIndex;
        }
        else
        {
            if (currentIndex + 1 > frames.Count)
            {
                Stop();
                return;
            }

            // Fraction through the current segment: with frames at 0.5 and 1.0 and currentTime
            // 0.75, the rate is 0.5. Plain attacks remap it through animLerpCurve.
            float rate 
                = (currentTime - frames[currentIndex].time) /
                  (frames[currentIndex + 1].time - frames[currentIndex].time);
            
            if (boolAttack && !boolSuper)
                rate = animSet.animLerpCurve.Evaluate(rate);


            for (int i = 0; i < allJoints.Count; i++)
            {
                // Attacks pass the target rotation to CostPower, while other anims set rotation
                // directly.
                if (boolAttack)
                    allJoints[i].CostPower(Quaternion.Slerp(frames[currentIndex].allJoints[i].rotation, frames[currentIndex + 1].allJoints[i].rotation, rate));
                else
                    allJoints[i].rotation = Quaternion.Slerp(frames[currentIndex].allJoints[i].rotation, frames[currentIndex + 1].allJoints[i].rotation, rate);
				
            }
            currentTime += delta;

            if (currentTime > frames[currentIndex + 1].time)
            {
                currentIndex++;
                 
                // On entering the next frame, attacks snap joints to its recorded pose; other
                // anims snap only at the last frame.
                if(boolAttack  || currentIndex+1 == frames.Count)
                    frames[currentIndex].ResetAllJointToRecord();
            }
        }
    }
	public void SetEndPos ()
	{
		if (animSet.playingAnim != null) {
			animSet.playingAnim.Stop ();
		}
		//move the body to last key frame
		for (int i = 0; i < allJoints.Count; ++i) {
			allJoints [i].rotation = frames [frames.Count - 1].allJoints [i].rotation;
		}
	}
	// get the damage value affected by anim speed
	public float GetDamageRate ()
	{
        // The damage curve is sampled at the current segment's duration, e.g. 0.3 for frames at
        // 0.2 and 0.5, and at 1 once past the last frame. It returns 0 outside the Attack state or
        // with one frame.
        if (frames.Count <= 1 || animSet.bodyMove.state!=RobotMove.State.Attack)
            return 0;

        if (currentIndex + 1 >= frames.Count)
            return animSet.damageCurve.Evaluate(1);
					
        return
            animSet.damageCurve.Evaluate(
            frames[currentIndex + 1].time - frames[currentIndex].time);
	}

    public void RecordJoints()
    {
        allJoints.Clear();
        // Depth-first order here fixes each joint's position in every frame's list, so frames must
        // be built after this runs.
        AddJoints(animSet.GetComponent<Transform>().FindChild("Leg").GetComponent<AttachObj>());
        jointNum = allJoints.Count;
    }

    private void AddJoints(AttachObj obj)
    {
        Rotator rotator = obj.GetComponent<Rotator>();

        if (rotator != null && rotator.boolRecord)
        {
            allJoints.Add(rotator);
        }
        foreach (AttachObj o in obj.sons)
        {
            AddJoints(o);
        }
    }

	// notify every frame about the new joint
	public void NotifyAddJoint (Rotator joint)
	{
		allJoints.Add (joint);
		foreach (AnimFrame frame in frames) {
			frame.NotifyAddJoint (joint);
		}
	} 
	public void NotifyDelJoint (Rotator joint)
	{
		int index = allJoints.IndexOf (joint);
		if (index < 0)
			return;
		// Removing the same position from every frame keeps their lists aligned with allJoints; an
		// unknown joint is ignored.
		allJoints.RemoveAt (index);
		foreach (AnimFrame frame in frames) {
			frame.NotifyDelJoint (index);
		}
	}

	public void Save (BECode be)
	{
		be.AddNode ("time", name);
		be.GetLastSon ();
		be.AddNode ("key", (ushort)keyCode);
		be.AddNode ("boolSuper", boolSuper);
		be.AddNode ("boolAttack", boolAttack);
		be.AddNode ("frames", (byte)0);
		be.GetLastSon ();
		foreach (AnimFrame f in frames) {
			f.Save (be);
		}
		be.ToParent ("time");
		be.ToParent ();
	}
	public void Load (BECode be)
	{
		be.Read (out this.name);

		ushort key = 0;
		be.ReadSon ("key", ref key);
		keyCode = (KeyCode)key;
		be.ReadSon ("boolAttack", ref boolAttack);
		be.ReadSon ("boolSuper", ref boolSuper);
		be.GetSon ("frames");
		int frameCount = be.GetSonNum ();
		for (int i = 0; i < frameCount; ++i) {
			be.GetSon (i);
			float time;
			be.Read (out time);
			// The first frame's time is forced to 0, whatever was stored.
			if (i == 0) {
				time = 0;
			}
			AnimFrame frame = new AnimFrame ();
			frame.Initial (time, this);
			frames.Add (frame);
			frame.Load (be);
			be.ToParent ("frames");
		}
		be.ToParent ("time");
	}
}
