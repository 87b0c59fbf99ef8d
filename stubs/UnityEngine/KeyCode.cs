// Stand-in for UnityEngine's KeyCode: the keyboard keys and mouse buttons the game reads (values differ from Unity's).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Space,
        Return,
        Escape,
        Tab,
        Backspace,
        BackQuote,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow,
        LeftShift,
        RightShift,
        LeftControl,
        Mouse0,
        Mouse1,
        Mouse2
    }
}
