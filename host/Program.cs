// The start: builds the game's scenes on the engine stand-in and runs the commands read from standard input.
public static class Program
{
    public static int Main(string[] args)
    {
        GameHost.Start();
        GameHost.RunAll(System.Console.In);
        GameHost.Stop();
        return 0;
    }
}
