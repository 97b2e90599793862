/*
 * Evaluates a quadratic Bézier curve from three control points, blending x and y by weights for
 * parameter t. Because t is not clamped, values outside 0 to 1 extrapolate past the end points.
 */
using UnityEngine;

public class MHBezier
{
    public Vector3 p0;
    public Vector3 p1;
    public Vector3 p3;

    public MHBezier(Vector3 v0, Vector3 v1, Vector3 v3)
    {
        p0 = v0;
        p1 = v1;
        p3 = v3;
    }

	public Vector3 getPointAtTime(float t)
	{
        float x = this.calculateQuadSpline(p0.x, p1.x, p3.x, t);
        float y = this.calculateQuadSpline(p0.y, p1.y, p3.y, t);
        // Depth is copied from p3 rather than interpolated, so every point shares the end point's
        // z.
        float z = p3.z;

        Vector3 v = new Vector3(x, y, z);
        return v;
	}

	private float calculateQuadSpline(float z0, float z1, float z2, float t)
	{
        // At t = 0.5 the weights are 0.25, 0.5 and 0.25, so z0=0, z1=4, z2=0 gives 2.
        float f0 = (float)((1.0 - t) * (1.0 - t) * z0);
        float f1 = (float)(2.0 * t * (1.0f - t) * z1);
        float f2 = t * t * z2;

        float result = f0 + f1 + f2;
        return result;
	}

    public void gizmoDraw(float t)
    {
    }
}
