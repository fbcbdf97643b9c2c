using UnityEngine;
using System.Collections;

// Blue and Red must stay below 2: RobotList indexes its team lists by them. View robots join no team.
public enum Team
{
	Blue,
	Red,
	View
}
