using UnityEngine;

public class EmissiveOscillator : MonoBehaviour
{
    private MeshRenderer emissiveRenderer;
    private Material emissiveMaterial;
    // Start is called before the first frame update
    void Start()
    {
        emissiveRenderer = GetComponent<MeshRenderer>();
        emissiveMaterial = emissiveRenderer.material;
    }

    // Update is called once per frame
    void Update()
    {
        // The blend runs from 0 to 1 over a two-second period: t=0 gives 0.5 (grey), t=0.5 gives 1
        // (black).
        Color col = Color.Lerp(Color.white, Color.black, Mathf.Sin(Time.time * Mathf.PI) * 0.5f + 0.5f);
        emissiveMaterial.SetColor("_Emission", col);
        // Also sent to global illumination so lighting follows the pulse.
        DynamicGI.SetEmissive(emissiveRenderer, col);
    }
}
