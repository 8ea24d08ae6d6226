// Stands in for UnityEngine.CanvasGroup: alpha and the raycast/interaction gates that Engine.Tap honours.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }
}
