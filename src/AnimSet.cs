/*
 * Per-robot MonoBehaviour that owns the robot's TimeAnims and ticks them in FixedUpdate. It starts
 * them from key presses or from Play and PlayRandomAttack. One anim at a time is tracked as
 * playingAnim, and while that one is an attack no new anim can start. Load sorts anims into walk,
 * super and attack slots and rebuilds the key lookup that Update reads.
 */
using UnityEngine;
using System.Collections.Generic;
using BECodeLib;

public class AnimSet : MonoBehaviour
{
	public RobotMove bodyMove;
	public TimeAnim playingAnim;
	public RobotMember member;
	public int playingNum;
	
	private float dizzyTimer = 0;

    public AnimationCurve animLerpCurve;

    public AnimationCurve damageCurve;

    public TimeAnim superAttack;
    public TimeAnim walkAnim;


	Dictionary<KeyCode,List<TimeAnim>> keyAnims = new Dictionary<KeyCode,List<TimeAnim>>();
	public List<TimeAnim> timeAnims = new List<TimeAnim> ();
	public TimeAnim[] attackAnims = new TimeAnim[4];
    int lastPlayIndex;
    List<TimeAnim> avaliableAttacks = new List<TimeAnim>();

	void Awake ()
	{
		playingNum = 0;
		bodyMove = GetComponent<RobotMove> ();
		member = GetComponent<RobotMember>();
		
	}
	public TimeAnim AddAnim (string name)
	{
		TimeAnim anim = new TimeAnim ();
		anim.Initial (name, this);
		anim.RecordJoints ();
		anim.AddFrame (0);
		
		timeAnims.Add (anim);
		return anim;
	}
	public void DelAnim (TimeAnim anim)
	{
		timeAnims.Remove (anim);
		ResetKeyAnims ();
	}
	
	
	public void Dizzy (float time)
	{
		// Stores an absolute deadline; until Time.time passes it, FixedUpdate ticks no anim, which
		// freezes any playing motion.
		dizzyTimer = time + Time.time;
	}
	
	void FixedUpdate ()
	{
		if (Time.time < dizzyTimer)
			return;

		
		foreach (TimeAnim timeAnim in timeAnims) {
			timeAnim.FixedUpdate ();
		}
		
	}
	public void NotifyAddJoint (Rotator joint)
	{
		foreach (TimeAnim anim in timeAnims) {
			anim.NotifyAddJoint (joint);
		}
	}
	public void NotifyDelJoint (Rotator joint)
	{
		foreach (TimeAnim anim in timeAnims) {
			anim.NotifyDelJoint (joint);
		}
	}
	
	public void ResetKeyAnims ()
	{
		// Groups anims by bound key. Update reads only this map, so it must be rebuilt after a
		// keyCode changes or an anim is added or removed.
		keyAnims.Clear ();
		foreach (TimeAnim ta in timeAnims) {
			if (!keyAnims.ContainsKey (ta.keyCode)) {
				keyAnims.Add (ta.keyCode, new List<TimeAnim> ());
			}
			keyAnims [ta.keyCode].Add (ta);
		}
	}
	
	void Update ()
	{
		if (!bodyMove.boolControl)
			return;

		if (playingAnim != null && playingAnim.boolAttack)
			return;

		foreach (KeyValuePair<KeyCode,List<TimeAnim>> pair in keyAnims) 
		{
			// Movement and jump keys are skipped, so anims bound to them never fire from here.
			if (pair.Key == KeyCode.W
			    || pair.Key == KeyCode.A
			    || pair.Key == KeyCode.S
			    || pair.Key == KeyCode.D
			    || pair.Key == KeyCode.Space)
				continue;

			if (Input.GetKeyDown (pair.Key)) {
                // lastPlayIndex is shared by every key and wraps by the pressed key's anim count,
                // cycling through the anims on that key. With 3 anims and lastPlayIndex 4, the
                // anim at 1 plays, and the index advances only if Play succeeds.
                lastPlayIndex = lastPlayIndex % pair.Value.Count; 
                TimeAnim anim = pair.Value[lastPlayIndex];
                if(anim.Play())
                    lastPlayIndex++;
                break;
			}
		}
	}
    public void Play(TimeAnim anim)
    {
        if (playingAnim!=null && playingAnim.boolAttack)
            return;

        if (anim.Play())
        {
            lastPlayIndex++;       
        }
    }
    public void PlayRandomAttack()
    {
        if (playingAnim != null && playingAnim.boolAttack) return;
        if (avaliableAttacks.Count <= 0) return;
        int i = UnityEngine.Random.Range(0, avaliableAttacks.Count);
        avaliableAttacks[i].Play();
    }
    public bool Play(int index)
    {
        if (playingAnim != null && playingAnim.boolAttack)
            return false;
        return timeAnims[index].Play();
    }
	void OnRobotDie ()
	{
		// Only a playing super attack is stopped on death; any other anim keeps running.
		if(playingAnim!=null&&playingAnim.boolSuper)
		{
			playingAnim.Stop();
		}
	}
	
	public void Save (BECode be)
	{
		be.AddNode ("animset", (byte)timeAnims.Count );
		
		be.GetLastSon ();
		foreach (TimeAnim anim in timeAnims) {
			anim.Save (be);
		}
		be.ToParent ("root");
	}
	
	public void Load (BECode be)
    {
        be.FindNode("/animset");
        byte animnum;
        be.Read(out animnum);
        int attacknum = 0;
        for (byte i = 0; i < animnum; ++i)
		{
			TimeAnim anim = new TimeAnim ();
			anim.Initial (string.Empty, this);
			anim.index = timeAnims.Count;
			timeAnims.Add (anim);
			be.GetSon (i);
			anim.Load (be);
            // Non-attack anims become walkAnim, and the last one loaded wins. The first super
            // becomes superAttack and the rest fill attackAnims in order. Only attacks with more
            // than one frame can be picked by PlayRandomAttack.
            if (!anim.boolAttack)
            {
                walkAnim = anim;
            }
            else if (anim.boolSuper && superAttack==null)
            {
                    superAttack = anim;
            }
            else if (attacknum < attackAnims.Length)
            {
                attackAnims[attacknum++] = anim;
                if (anim.frames.Count > 1)
                    avaliableAttacks.Add(anim);
            }
			be.ToParent ();

		}
        be.ToParent("root");
		
		ResetKeyAnims ();
	}
	
	public void PlayAnim (int index)
	{
		// Calls DoAnim directly, skipping the move, frame-count, fuel and power checks that Play
		// makes.
		timeAnims [index].DoAnim ();
	}
	
	
}
