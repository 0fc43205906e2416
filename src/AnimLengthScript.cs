using UnityEngine;

// The seconds of a symbol's win animation.
public class AnimLengthScript : MonoBehaviour
{
	public float AnimLength;
}
