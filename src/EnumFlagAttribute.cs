/*
 * Marks an enum field to be edited as a set of flags in the inspector, optionally under the
 * display name enumName. It does nothing in play; its drawer belongs to the editor.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute {

    public string enumName;

    public EnumFlagAttribute() {}

    public EnumFlagAttribute(string name) {
        enumName = name;
    }

}
