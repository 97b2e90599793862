/*
 * Holds references to six lights, four on/off flags and two beam presets. Each preset is a range,
 * intensity and angle triple: the big one is long and narrow, the small one short and wide.
 */
using UnityEngine;
using System.Net.Sockets;
public class LightControl : MonoBehaviour
{
    public Light lBL;
    public Light lBR;
    public Light lFRS;
    public Light lFLS;
    public Light lFL;
    public Light lFR;
    /// <summary>
    /// Static, so one message string is shared by every LightControl instance.
    /// </summary>
    public static string clientLightMessage;
    //手柄
    public int ConType = 1;
    //数据
    public Color lightBigColor;
    public bool lightStateBig;
    public bool lightStateSmall;
    public bool lightStateBack;
    public bool lightStateFront;
    /// <summary>
    /// Big-beam preset: range 200, intensity 2, angle 35.
    /// </summary>
    private float lightBigRange = 200;
    private float lightBigIntensity = 2;
    private float lightBigAngle = 35;
    /// <summary>
    /// Small-beam preset: range 80, intensity 1.8, angle 80.
    /// </summary>
    private float lightSmallRange = 80;
    private float lightSmallIntensity = 1.8f;
    private float lightSmallAngle = 80;
    private bool lightFarState;
    private bool lightNearState;
}
