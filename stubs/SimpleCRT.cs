/*
 * Stand-in for SimpleCRT, the outside camera effect that Manager drives: its inspector values and
 * SetVariables, which writes them to the material. The shader that draws the effect belongs to
 * the renderer and is not rebuilt here.
 */
using UnityEngine;

public class SimpleCRT : MonoBehaviour
{
    public Material mat;
    public float noiseDistortion = 0.1f;
    public float jitter = 0.05f;
    public float wobble = 0.05f;

    public void SetVariables()
    {
        mat.SetFloat("_NoiseDistortion", noiseDistortion);
        mat.SetFloat("_Jitter", jitter);
        mat.SetFloat("_Wobble", wobble);
    }
}
