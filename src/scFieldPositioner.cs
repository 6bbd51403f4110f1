/*
 * Gives a field rectangle's world-space edges from two marker transforms. Top and left come from
 * LeftUp, and bottom and right come from RightBottom, keeping only x and y.
 */
using UnityEngine;

public class scFieldPositioner : MonoBehaviour
{
	[SerializeField]
	private Transform LeftUp;

	[SerializeField]
	private Transform RightBottom;

	
	public GameObject Content;

	public Vector2 LeftUp_global
	{
		get
		{
			return LeftUp.position;
		}
	}

	public Vector2 RightBottom_global
	{
		get
		{
			return RightBottom.position;
		}
	}

	public float UpGlobal
	{
		get
		{
			return LeftUp_global.y;
		}
	}

	public float LeftGlobal
	{
		get
		{
			return LeftUp_global.x;
		}
	}

	public float DownGlobal
	{
		get
		{
			return RightBottom_global.y;
		}
	}
	
	public float RightGlobal
	{
		get
		{
			return RightBottom_global.x;
		}
	}
}
