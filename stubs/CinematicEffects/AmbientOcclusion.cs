// Stand-in for Unity's Cinematic Image Effects(UnityStandardAssets.CinematicEffects): the ambient occlusion
// effect is a behaviour that can be enabled or disabled; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
	public class AmbientOcclusion : MonoBehaviour
	{
	}
}
