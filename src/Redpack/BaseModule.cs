/*
 * Its constructor calls the virtual Onload, so an override runs before the subclass constructor
 * body.
 */
using UnityEngine;

namespace Redpack
{
    public class BaseModule
    {
        public BaseModule()
        {
            this.Onload();
        }

        public virtual void Onload()
        {

        }

        public virtual void Reset()
        {
        }
    }
}
