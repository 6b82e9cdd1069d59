/*
 * Scatters copies of the prefab inside a sphere around this object at start and gives each a
 * random colour through one reused property block.
 */
using UnityEngine;

public class GPUInstancingTest : MonoBehaviour {
	public Transform prefab;
	public int instances = 5000;
	public float radius = 50f;

    void Start () {
		MaterialPropertyBlock properties = new MaterialPropertyBlock();
		for (int i = 0; i < instances; i++) {
			Transform instance = Instantiate(prefab);
			instance.localPosition = Random.insideUnitSphere * radius;
			instance.SetParent(transform);
			properties.SetColor("_Color", new Color(Random.value, Random.value, Random.value));
			MeshRenderer mesh = instance.GetComponent<MeshRenderer>();
			if (mesh) {
				mesh.SetPropertyBlock(properties);
			} else {
				// Without a renderer on the root, only direct children are searched and each gets
				// the same colour; deeper descendants are skipped.
				for (int j = 0; j < instance.childCount; j++) {
					mesh = instance.GetChild(j).GetComponent<MeshRenderer>();
					if (mesh) {
						mesh.SetPropertyBlock(properties);
					}
				}
			}
		}
	}
}
