using UnityEngine;
public class ApplyShader : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Passing true also collects renderers on inactive children.
        Renderer[] allRenderers = GetComponentsInChildren<Renderer>(true);

        foreach (Renderer r in allRenderers)
        {
            Apply(r);
        }
	}

    void Apply( Renderer renderer)
    {
        // A renderer with no material has no shader to find.
        if (renderer.sharedMaterial == null) return;
        string shaderName = renderer.sharedMaterial.shader.name;
        // Fetching the shader again by its own name swaps in whatever Shader.Find resolves; when
        // nothing is found the material keeps its shader.
        Shader shader = Shader.Find(shaderName);
        if (shader != null)
        {
            renderer.sharedMaterial.shader = shader;
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
