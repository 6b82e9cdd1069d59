/*
 * Stores texture sets per color combo and forwards a color change to three other singletons, which
 * read their textures from here.
 */
using System;
using MoreMountains.Tools;
using UnityEngine;

public class EnvironmentManager : Singleton<EnvironmentManager>
{
    [HideInInspector]
    public int colorCombo;

    public Texture whiteCircle;
    public ComboColorEvironment[] libraryCombo;
    [HideInInspector]
    public string nameTex = "_MainTex";

    /// <summary>
    /// The index is passed through unchecked; LineManager indexes libraryCombo with it.
    /// </summary>
    public void ChangeColor(int inputcombo)
    {
        PlaneManager.Instance.ChangeColor(inputcombo);
        BeatCubeManager.Instance.ChangeColor(inputcombo);
        LineManager.Instance.ChangeColor(inputcombo);
    }
}
[Serializable]
public class ComboColorEvironment
{

    public Texture texColorOnly;
    public Texture texWay;
    public Texture texGround;
    public Texture texHexa;
}
