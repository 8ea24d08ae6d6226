/*
 * Module base whose constructor calls the overridable Onload hook once per instance.
 */
namespace Redpack
{
    public class ModuleBase
    {
        public ModuleBase()
        {
            Onload();
        }

        public virtual void Onload()
        {
        }

        public virtual void Reset()
        {
        }
    }
}
