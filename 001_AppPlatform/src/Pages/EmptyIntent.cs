/*
 * Declares an intent class with no members, so it carries no data.
 */
namespace App.Platform.Pages
{
    public class EmptyIntent
    {
    }
}
