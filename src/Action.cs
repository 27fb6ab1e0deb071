/*
 * Base gate for behaviours: subclasses call CanDoAction before working each frame, and it passes
 * only while the action is active, the game is playing and not loading, the character is unlocked,
 * and its state is not listed in hideStates.
 */
using UnityEngine;

// This component is the base for anything that does some kind of action

[AddComponentMenu("Elsatia/Behaviour/Actions/Action")]
public class Action : MonoBehaviour
{
	public BehaviourControl behaviourControl;
	private bool _isActive = true;
	protected CharacterState[] hideStates = new CharacterState[0];
	
	public bool isActive
	{
		get { return _isActive; }
	}
	
	public virtual void Deactivate ()
	{
		_isActive = false;
	}
	
	public virtual void Activate ()
	{
		_isActive = true;
	}
	
	/// <summary>
	/// With the default empty hideStates array this returns false, so no state hides the action.
	/// </summary>
	public virtual bool StateHide ()
	{
		for (int i = 0; i < hideStates.Length; i++)
			if (behaviourControl.state == hideStates[i])
				return true;
		
		return false;
	}
	
	public virtual bool CanDoAction ()
	{
		return isActive && GamePauser.isPlaying && !StateHide() && !LoadingScreen.isLoading && (behaviourControl == null || !behaviourControl.characterLock);
	}
}
