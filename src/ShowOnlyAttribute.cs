/*
 * Marks a field to be shown read-only in the inspector. It does nothing in play; its drawer
 * belongs to the editor.
 */
using UnityEngine;

public class ShowOnlyAttribute : PropertyAttribute {}
