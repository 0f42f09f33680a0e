/*
 * Inspector attribute that only records a provider Type for whatever reads it.
 */
using System;
using UnityEngine;

public class CategorizedDropdownAttribute : PropertyAttribute
{
    public Type ProviderType;

    public CategorizedDropdownAttribute(Type iCategorizedKeyProviderType)
    {
        ProviderType = iCategorizedKeyProviderType;
    }
}
