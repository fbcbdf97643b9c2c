using UnityEngine;
using System.Collections;

// When two different types collide, the part with the bigger value cuts the other (GameObj).
public enum GameObjType
{
	Body,
	Shield,
	Melee,
	Bullet
}
