/*
 * Raises sizeTransform one step through sizeScales on each GetBigger call. CanGrow reports whether
 * a step remains; GetBigger does not check.
 */
using System;
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/Grow")]
public class Grow : Action
{
	
	public Transform sizeTransform;
	public float[] sizeScales = new float[]{1.25f, 1.5f, 1.75f};
	
	private int _curScale;
	public int curScale { get{return _curScale;}}
	
	public bool CanGrow()
	{
		return curScale < sizeScales.Length;
	}
	
	public void GetBigger()
	{
		sizeTransform.localScale = Vector3.one*sizeScales[_curScale];
		_curScale ++;
	}
}
