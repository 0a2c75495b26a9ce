// Stands in for Standard Assets' ContrastStretch image effect: a plain component that is only enabled or disabled.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ContrastStretch : MonoBehaviour { }
}
