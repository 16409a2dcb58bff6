// Stand-in for the 2D renderer plug-in (tk2d): a sprite keeps its sprite name and colour, the
// camera its zoom; nothing is drawn.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public Color color = Color.white;
    public string spriteName { get; private set; }

    public void SetSprite(string name)
    {
        spriteName = name;
    }
}

public class tk2dCamera : MonoBehaviour
{
    public float ZoomFactor = 1.0f;
}
