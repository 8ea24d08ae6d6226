/*
 * Defines a Unity component with one public object field, a.
 */
using UnityEngine;

namespace Redpack
{
    public class LocalData : MonoBehaviour
    {
        public object a;
        public LocalData()
        {
        }
    }
}
