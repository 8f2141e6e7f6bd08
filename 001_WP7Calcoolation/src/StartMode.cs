namespace WP7Calcoolation
{
    /// <summary>
    /// Definitions for the valid values that the application can be gleaned 
    /// from the initial navigation context.
    /// </summary>
    public enum StartMode
    {
        /// <summary>
        /// Starts at 1 so a default zero value matches neither mode.
        /// </summary>
        NewGame = 1,
        ResumeGame
    }
}
