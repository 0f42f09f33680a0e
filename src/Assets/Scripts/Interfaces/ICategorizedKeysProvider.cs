/*
 * Contract for sources that supply keys grouped by category name.
 */
using System.Collections.Generic;

public interface ICategorizedKeysProvider
{
    Dictionary<string, List<string>> GetCategorizedKeys();
}
