/// <summary>
/// Direction of a screen fade: either fading out or fading in.
/// </summary>
public enum FadeState				{ fadingOut, fadingIn }
