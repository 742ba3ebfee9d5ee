using UnityEngine;

/// <summary>
/// One palette entry; SetBackGroundColor takes the next one at each load of the round.
/// </summary>
[System.Serializable]
public class BackGroundColorHandler
{
    public Color _CameraColor;
    public Material _WaterMaterial;
    public Color _FogColor;
}
