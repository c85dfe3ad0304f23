/// <summary>
/// Generation modes, and whether a task only generates or also replaces.
/// </summary>
public enum GENERATE					{ Original, Advanced, Optimized, Full };
public enum TASK						{ GenerateOnly, GenerateAndReplace };
