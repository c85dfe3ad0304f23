/// <summary>
/// Degree helpers. IsAngleBetween treats a min greater than max as a range that wraps through 0, so
/// 350 to 10 contains 5. AngleClamp maps -30 to 330.
/// </summary>
public static class MathUtils {

	public static bool IsAngleBetween(float angle, float minAngle, float maxAngle) {
		if (minAngle <= maxAngle) {
			return angle >= minAngle && angle <= maxAngle;
		}
        return angle >= minAngle || angle <= maxAngle;
    }

    public static float AngleClamp(float angle) {
        var result = angle % 360;
        if (result < 0) {
            result += 360;
        }
        return result;
    }
}
