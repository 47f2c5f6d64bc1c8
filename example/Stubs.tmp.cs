namespace Example
{
    public static partial class Scenes
    {
        static void Game() { }
        static void TestScene() { }
    }
}
