/*
 * Plain holder grouping three GameObject references for one dot element, with no behaviour.
 */
using UnityEngine;

namespace SuperScrollView
{
    public class DotElem
    {
        public GameObject mDotElemRoot;
        public GameObject mDotSmall;
        public GameObject mDotBig;
    }
}
