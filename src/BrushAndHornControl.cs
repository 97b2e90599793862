/*
 * Holds inspector-set references to two brushes, two glass objects and a horn clip, with timing
 * and state fields; no methods.
 */
using UnityEngine;
public class BrushAndHornControl : MonoBehaviour
{
    private float _time = 0.8f;
    public AudioClip horn;
    public GameObject brushRight;
    public GameObject brushLeft;
    public GameObject frontGlass;
    public GameObject sideGlass;
    bool brushState;
    float speedTime;
    private bool _glassFlag = true;
    Material _frontGlassMaterial;
    Material _sideGlassMaterial;
    float _glassTime;
}
