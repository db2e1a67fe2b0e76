// Stand-in for SharpDX.DirectInput's Key (part of the SharpDX.DirectInput stand-in; not the real library):
// the common keys, by SharpDX's names, with DirectInput's key numbers (DIK_*), which the program stores as ints.
namespace SharpDX.DirectInput
{
    public enum Key
    {
        Escape = 1, D1 = 2, D2 = 3, D3 = 4, D4 = 5, D5 = 6, D6 = 7, D7 = 8, D8 = 9, D9 = 10, D0 = 11,
        Minus = 12, Equals = 13, Back = 14, Tab = 15,
        Q = 16, W = 17, E = 18, R = 19, T = 20, Y = 21, U = 22, I = 23, O = 24, P = 25,
        LeftBracket = 26, RightBracket = 27, Return = 28, LeftControl = 29,
        A = 30, S = 31, D = 32, F = 33, G = 34, H = 35, J = 36, K = 37, L = 38,
        Semicolon = 39, Apostrophe = 40, Grave = 41, LeftShift = 42, Backslash = 43,
        Z = 44, X = 45, C = 46, V = 47, B = 48, N = 49, M = 50,
        Comma = 51, Period = 52, Slash = 53, RightShift = 54, Multiply = 55, LeftAlt = 56, Space = 57, Capital = 58,
        F1 = 59, F2 = 60, F3 = 61, F4 = 62, F5 = 63, F6 = 64, F7 = 65, F8 = 66, F9 = 67, F10 = 68,
        NumberLock = 69, ScrollLock = 70,
        NumberPad7 = 71, NumberPad8 = 72, NumberPad9 = 73, Subtract = 74,
        NumberPad4 = 75, NumberPad5 = 76, NumberPad6 = 77, Add = 78,
        NumberPad1 = 79, NumberPad2 = 80, NumberPad3 = 81, NumberPad0 = 82, Decimal = 83,
        F11 = 87, F12 = 88,
        NumberPadEnter = 156, RightControl = 157, Divide = 181, PrintScreen = 183, RightAlt = 184, Pause = 197,
        Home = 199, Up = 200, PageUp = 201, Left = 203, Right = 205, End = 207, Down = 208, PageDown = 209,
        Insert = 210, Delete = 211, LeftWindowsKey = 219, RightWindowsKey = 220, Applications = 221,
    }
}
