/*
 * Component that carries a single public tap id.
 */
using UnityEngine;

public class TapChanger : MonoBehaviour
{
	public int tapID;
}
