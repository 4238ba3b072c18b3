/*
 * Rotates the background around its own axis at the shared static Speed, which LevelGenerator
 * changes on each level-up. Each frame it also forwards a scaled copy of that speed to the player
 * object's Animate method, so the walk cycle keeps pace with the scroll. Skin textures can replace
 * the default look of the main surface and of the three cylinders.
 */
using UnityEngine;

public class RotatingBackground : MonoBehaviour {

    public static Vector3 Speed = new Vector3(0f, -0.5f, 0f);
    public static Vector3 SpawnOffset = new Vector3(0, 0, 12f);

    public static Vector3 Center;

    public void Awake()
    {
        Center = transform.position;

        // The order matters: background first covers every surface, then wall and horizon override
        // the side and ceiling cylinders.
        if (SkinManager.HasTexture("background"))
        {
            Texture texture = SkinManager.GetTexture("background");
            renderer.material.mainTexture = texture;
            CeilingCylinder.material.mainTexture = texture;
            LeftCylinder.material.mainTexture = texture;
            RightCylinder.material.mainTexture = texture;
        }
        if (SkinManager.HasTexture("wall"))
        {
            Texture texture = SkinManager.GetTexture("wall");
            LeftCylinder.material.mainTexture = texture;
            RightCylinder.material.mainTexture = texture;
        }
        if (SkinManager.HasTexture("horizon"))
        {
            CeilingCylinder.material.mainTexture = SkinManager.GetTexture("horizon");
        }
    }

    public MeshRenderer LeftCylinder;
    public MeshRenderer RightCylinder;
    public MeshRenderer CeilingCylinder;

    public void Update()
    {
        if (PopupManager.IsShowing())
        {
            return;
        }
        // The rotation is in degrees per normalised frame, so at -0.5 the background turns half a
        // degree about y per 60 fps frame.
        transform.Rotate(Speed * Mathf.Clamp01(Time.smoothDeltaTime * 60));
        // Depends on MainLogic.Start having found the player object first.
        MainLogic.PoopyObject.SendMessage("Animate", Speed.y * 0.1f * Mathf.Clamp01(Time.smoothDeltaTime * 60));
    }
}
