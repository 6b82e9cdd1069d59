/*
 * Stretches a top and a bottom line along x around the player at start, and retextures both when
 * the color combo changes.
 */
using MoreMountains.Tools;
using UnityEngine;

public class LineManager : Singleton<LineManager>
{
    public LineColor topLine;
    public LineColor downLine;
    [HideInInspector]
    public Animation BassAnim;
    public float zLine;

    void Start()
    {
        BassAnim = GetComponent<Animation>();
        // Both lines run from 500 units behind to 50000 units ahead of the player's starting x, at
        // height 3, mirrored in z by zLine.
        topLine.line.SetPosition(0, new Vector3(PlayerController.Instance.transform.position.x - 500, 3, zLine));
        topLine.line.SetPosition(1, new Vector3(PlayerController.Instance.transform.position.x + 50000, 3, zLine));
        downLine.line.SetPosition(0, new Vector3(PlayerController.Instance.transform.position.x - 500, 3, -zLine));
        downLine.line.SetPosition(1, new Vector3(PlayerController.Instance.transform.position.x + 50000, 3, -zLine));
    }
    /// <summary>
    /// inputCombo must be a valid libraryCombo index, or the lookup throws.
    /// </summary>
    public void ChangeColor(int inputCombo)
    {
        // Both lines get the combo's color-only texture under the shared property name.
        topLine.mar.SetTexture(EnvironmentManager.Instance.nameTex,EnvironmentManager.Instance.libraryCombo[inputCombo].texColorOnly);
        downLine.mar.SetTexture(EnvironmentManager.Instance.nameTex, EnvironmentManager.Instance.libraryCombo[inputCombo].texColorOnly);
    }
}
