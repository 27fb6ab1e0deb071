using UnityEngine;

/// <summary>
/// One target made of stacked parts, such as a totem. It is aimed at through its top part still
/// standing; markers are ordered top to bottom (SetupTotem fills them).
/// </summary>
[AddComponentMenu("Elsatia/Behaviour/TargetMarkerMultiPart")]
public class TargetMarkerMultiPart : TargetMarker
{
	public TargetMarker[] markers = new TargetMarker[0];
	
	private TargetMarker topPart
	{
		get
		{
			for (int i = 0; i < markers.Length; i++)
			{
				if (markers[i] != null) return markers[i];
			}
			return null;
		}
	}
	
	public override Vector3 GetTargetPosition()
	{
		TargetMarker top = topPart;
		return top != null ? top.GetTargetPosition() : base.GetTargetPosition();
	}
	
	public override Vector3 GetIndicatorPosition()
	{
		TargetMarker top = topPart;
		return top != null ? top.GetIndicatorPosition() : base.GetIndicatorPosition();
	}
}
