/*
 * Pulses this object's emission color every frame, scaling the color read at start by a cosine
 * wave.
 */
using UnityEngine;

public class EmissionController : MonoBehaviour
{
    public Color emissionColor;
    private Material m_Material;
    
    public float frequency = 1f;

    void Start()
    {
        m_Material = GetComponent<Renderer>().material;
        // Overwrites any Inspector value with the material's current emission color, which becomes
        // the base for the pulse.
        emissionColor = m_Material.GetColor("_EmissionColor");
    }

    void Update()
    {
        // Cos stays within -1 to 1, so the factor runs from 1 to 3; frequency is in radians per
        // second.
        var emissionModifier = 2f + Mathf.Cos(Time.time * frequency);
        m_Material.SetColor("_EmissionColor", emissionColor * emissionModifier);
    }
}
