/*
 * An Application subclass with no members of its own, so it inherits all of WPF's application
 * behavior.
 */
using System.Windows;

namespace AddInUI
{
    public class App : Application
    {
    }
}
