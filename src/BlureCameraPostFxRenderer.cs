/*
 * Renders a disabled camera once into its own target texture, then blurs that texture in place
 * with two passes: horizontal into a temporary texture, then vertical back into the target. Awake
 * builds the temporary texture and both materials, and each enable repeats the render and blur.
 */
using UnityEngine;

public class BlureCameraPostFxRenderer : MonoBehaviour
{
    Camera BgCamera;

    [SerializeField]
    Shader VerticalBlureShader;

    [SerializeField]
    Shader HorisontalBlureShader;

    Material VerticalMaterial;
    Material HorisontalMaterial;

    RenderTexture tempTexture;

    private void Awake()
    {
        BgCamera = GetComponent<Camera>();
        // Disabled so the camera draws only when Render is called below, not every frame.
        BgCamera.enabled = false;

        // Sized to match the target; Awake therefore needs the camera to already have a
        // targetTexture.
        tempTexture = new RenderTexture(BgCamera.targetTexture.width, BgCamera.targetTexture.height, BgCamera.targetTexture.depth);

        VerticalMaterial = new Material(VerticalBlureShader);
        HorisontalMaterial = new Material(HorisontalBlureShader);
    }

    private void Start()
    {
        // Runs the render-and-blur pass again at Start, after the OnEnable call that follows
        // Awake.
        OnEnable();
    }

    void OnEnable()
    {
        BgCamera.Render();

        RenderTexture srcTexture = BgCamera.targetTexture;

        // _Size is one texel in UV units along the blur axis, e.g. a height of 512 gives 1/512.
        VerticalMaterial.SetFloat("_Size", 1.0f / srcTexture.height);

        HorisontalMaterial.SetFloat("_Size", 1.0f / srcTexture.width);

        Graphics.Blit(srcTexture, tempTexture, HorisontalMaterial);
        // The vertical pass reads the horizontal result, so together they blur in both directions
        // and end in the camera's texture.
        Graphics.Blit(tempTexture, srcTexture, VerticalMaterial);

    }

    void OnDestroy()
    {
        // Release frees the texture's GPU memory, and Destroy frees the two materials made in
        // Awake.
        tempTexture.Release();
        Destroy(VerticalMaterial);
        Destroy(HorisontalMaterial);
    }
}
