/*
 * Base input action that tracks a finger id, -1 meaning none.
 */
using UnityEngine;

public class InputControl : Action
{
	
	protected int _lastFingerId = -1;
	public virtual int lastFingerId {get{return _lastFingerId;}}
	
	public virtual bool CompareLastFId(int comp)
	{
		return comp == lastFingerId;
	}
}
