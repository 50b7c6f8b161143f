using System;
using UnityEngine;

//---------------------
//each sprite needs its displaytime, will make different animations using other logic

[Serializable]
public struct TM_AnimFrame
{
	//fields
	public Sprite sprite;
	/// <summary>
	/// Kept per frame so one animation can mix short and long frames.
	/// </summary>
	public float frametime;
}
