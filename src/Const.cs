using UnityEngine;


/// <summary>
/// Has no members, so no code reads constants from it.
/// </summary>
public class Const
{
	
}
