using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Input/RecordMovingPlatform")]
public class RecordMovingPlatform : MonoBehaviour
{
}
