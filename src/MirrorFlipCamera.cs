/*
 * Mirrors the attached camera's image left to right when flipHorizontal is set: each frame the x
 * axis of the projection is scaled by -1 and the culling winding is inverted while rendering.
 */
using UnityEngine;

public class MirrorFlipCamera : MonoBehaviour
{
    private Camera _camera;
    public bool flipHorizontal;

    void Start()
    {
        _camera = GetComponent<Camera>();
    }

    void Update()
    {

    }

    void OnPreCull()
    {
        _camera.ResetWorldToCameraMatrix();
        _camera.ResetProjectionMatrix();
        Vector3 scale = new Vector3(flipHorizontal ? -1 : 1, 1, 1);
        _camera.projectionMatrix = _camera.projectionMatrix * Matrix4x4.Scale(scale);
    }

    void OnPreRender()
    {
        GL.invertCulling = flipHorizontal;
    }

    void OnPostRender()
    {
        GL.invertCulling = false;
    }
}
