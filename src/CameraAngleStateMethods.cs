/*
 * Set operations on CameraAngleState flags: whether a set holds an angle state, and the angle
 * states a set does not hold.
 */
public static class CameraAngleStateMethods {

    private const CameraAngleState ALL_ANGLE_STATES = CameraAngleState.ZERO | CameraAngleState.NINETY |
        CameraAngleState.ONE_HUNDRED_EIGHTY | CameraAngleState.TWO_HUNDRED_SEVENTY;

    public static bool ContainsAngleState(CameraAngleState states, CameraAngleState state) {
        return (states & state) == state;
    }

    public static CameraAngleState ComplementAngles(CameraAngleState states) {
        return ALL_ANGLE_STATES & ~states;
    }

}
