// Stand-in for the engine's mesh-combining helper on the wall group. Combining meshes is
// renderer work, and there is no renderer here, so the walls stay as they are.
using UnityEngine;

public class CombineChildren : MonoBehaviour
{
    public void MyCombine()
    {
    }
}
