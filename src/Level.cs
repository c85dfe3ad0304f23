/// <summary>
/// The game's two levels: the gas station and the alternate reality.
/// </summary>
public enum Level						{ GasStation, AlternateReality };
