/*
 * Declares an empty MonoBehaviour component inside the Prime31 namespace.
 */
using UnityEngine;



namespace Prime31
{
	public class GameCenterEventListener : MonoBehaviour
	{
	}
}
