/*
 * Base save-file types turn themselves into a string and back. The generic form routes Load
 * through ToData into the Data property.
 */
namespace Norvonor.Datas
{
    public abstract class BaseSaveFile
    {
        public abstract string Save();
        public abstract void Load(string save);
    }

    public abstract class BaseSaveFile<T> : BaseSaveFile where T : new()
    {
        public abstract T Data { get; set; }
        protected abstract T ToData(string save);

        public override void Load(string save)
        {
            Data = ToData(save);
        }
    }
}
