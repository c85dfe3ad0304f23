/*
 * Marks an int field to be chosen from the layer list in the inspector. It does nothing in play;
 * its drawer belongs to the editor.
 */
using UnityEngine;

public class LayerIndexAttribute : PropertyAttribute {}
