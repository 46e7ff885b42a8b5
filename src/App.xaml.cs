using System.Windows;

namespace ReturnColors
{
    public partial class App : Application
    {
    }
}
