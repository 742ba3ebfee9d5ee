// Stand-in for the low-poly water asset's script (LPWAsset.LowPolyWaterScript): it holds its
// material; nothing is drawn.
using UnityEngine;

namespace LPWAsset
{
    public class LowPolyWaterScript : MonoBehaviour
    {
        public Material material;
    }
}
