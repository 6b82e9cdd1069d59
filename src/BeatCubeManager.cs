/*
 * Turns the audio now playing into a loudness value and tints the child cubes. Awake collects the
 * BeatScale on each child, Start applies the first library colour, and Update refreshes
 * instantEnergy on every other frame, which each cube reads to scale itself.
 */
using MoreMountains.Tools;
using UnityEngine;

public class BeatCubeManager : Singleton<BeatCubeManager>
{
    [HideInInspector]
    public Color32 inputColor;
    public AudioSource playingSource;
    public Color32[] colorLibrary;
    public ShaderColor colorname;
    private float[] samples0Channel ;
    private float[] samples1Channel ;
    public FFTWindow FFTWindow;

    [HideInInspector]
    public float instantEnergy;

    private BeatScale[] cubes;
    private int cubeCount;


    private void Awake()
    {
        // GetSpectrumData needs a power of two from 64 to 8192.
        samples0Channel = new float[512];
        cubeCount = transform.childCount;
        cubes = new BeatScale[cubeCount];
        for (var i = 0; i < cubeCount; i++)
        {
            cubes[i] = transform.GetChild(i).GetComponent<BeatScale>();
        }
    }
    private void Start()
    {
        ChangeColor(0);
    }

    private void Update()
    {
        // Energy is sampled only on even frames; on odd frames the cubes keep reading the last
        // value.
        if (Time.frameCount % 2 == 0)
        {
            instantEnergy = GetInstantEnergy() * 2f;
        }
    }

    public void ChangeColor(int combo)
    {
        inputColor = colorLibrary[combo];
        for (var i = 0; i < cubeCount; i++)
        {

            // The shader property name is the enum member's name, so that name has to match a
            // colour property on the material.
            cubes[i].ChildMar.SetColor(colorname.ToString(), inputColor);
        }

    }
    public float GetInstantEnergy()
    {
        var value = 0f;

        playingSource.GetSpectrumData(samples0Channel, 0, FFTWindow);

        // Sums the squared bin values across all 512 bins of the left channel's spectrum into one
        // total.
        for (var i = 0; i < samples0Channel.Length; i++)
        {
            value += (float)System.Math.Pow(samples0Channel[i], 2);
        }

        return value;
    }

}
