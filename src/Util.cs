/*
 * Provides angle math and logging that only runs in debug builds.
 */
using UnityEngine;

public static class Util
{
	/// <summary>
	/// The angle comes from the arctangent of dy/dx, so it lies between -90 and 90 degrees; for
	/// example, (0,0) to (1,1) gives 45. When dx is 0, the ratio becomes infinite and gives ±90,
	/// and 0/0 gives NaN.
	/// </summary>
	public static float GetAngle(Vector3 from, Vector3 to)
	{
		Vector3 directionVector = Vector3.zero;

		directionVector.x = to.x; 
		directionVector.y = from.y;

		float opposite = to.y - directionVector.y;
		float adjacent = directionVector.x - from.x;

		float tan = opposite/adjacent;

		return RadToDegree (Mathf.Atan (tan));
	}

	public static float RadToDegree(float radians)
	{
		return (radians * 180) / Mathf.PI;
	}

    public static void Log(string s)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log(s);
        }
    }
}
