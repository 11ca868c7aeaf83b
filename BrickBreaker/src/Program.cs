namespace BrickBreaker
{
    /// <summary>
    /// The main application entry point.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// This is the main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // The using block disposes the game once Run returns.
            using (BrickBreakerGame game = new BrickBreakerGame())
            {
                game.Run();
            }
        }
    }
}
