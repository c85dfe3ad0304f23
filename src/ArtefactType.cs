/// <summary>
/// Three artefact parts numbered from 1, so zero matches no member.
/// </summary>
public enum ArtefactType 			{ LeftWing = 1, Head = 2, RightWing = 3}; 
