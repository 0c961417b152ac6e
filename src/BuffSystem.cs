// Level.cs and LevelManager.cs name this namespace in a using line and use nothing from it; the
// declaration lets that line compile.
namespace BuffSystem
{
}
