// Stand-in for the Camera Filter Pack image effects the game switches on and tunes, written for
// this project: each is a component that holds its settings; nothing is drawn.
using UnityEngine;

public class CameraFilterPack_Blur_Radial_Fast : MonoBehaviour
{
    public float Intensity;
}

public class CameraFilterPack_FX_EarthQuake : MonoBehaviour
{
    public float Speed;
}

public class CameraFilterPack_Color_BrightContrastSaturation : MonoBehaviour
{
    public float Brightness;
}

public class CameraFilterPack_Drawing_Manga_FlashWhite : MonoBehaviour
{
    public float PosX;
    public float PosY;
    public float Intensity;
}
