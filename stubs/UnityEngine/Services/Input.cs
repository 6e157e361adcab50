// Stand-in for the Unity engine's Input and Touch (headless, for running the game's scripts off-engine).
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    // The host sets the touches of the current frame with SetTouches; they stay until it sets others.
    public static class Input
    {
        private static Touch[] s_Touches = new Touch[0];

        static Input()
        {
            Engine.Resetting += () => s_Touches = new Touch[0];
        }

        public static void SetTouches(params Touch[] touches) => s_Touches = (Touch[])touches.Clone();

        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static Touch GetTouch(int index) => s_Touches[index];
    }
}
