/*
 * Abstract contract for storing and restoring typed values by key within an optional group, plus a
 * Save step.
 */
namespace Norvonor.Datas
{
    public abstract class BaseSaveManager
    {
        public abstract void Save();
        
        public abstract void StoreSaveData<T>(string key, T value, string groupId = "") where T : new();
        public abstract T RestoreSaveData<T>(string key, string groupId = "") where T : new();
    }
}
