/*
 * Inspector attribute that records one or more picker types; both constructors store them as an
 * array.
 */
using System;
using UnityEngine;

public class KeyedStringDropdownAttribute : PropertyAttribute
{
    public Type[] PickerTypes;
    public KeyedStringDropdownAttribute(Type pickerType)
    {
        PickerTypes = new Type[] { pickerType };
    }

    public KeyedStringDropdownAttribute(params Type[] pickerTypes)
    {
        PickerTypes = pickerTypes;
    }
}
