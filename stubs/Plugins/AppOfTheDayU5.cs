// Stands in for the app-of-the-day plug-in: a click is printed on standard output.
using System;

public class AppOfTheDayU5
{
    public static readonly AppOfTheDayU5 Instance = new AppOfTheDayU5();

    public void Clicked() { Console.WriteLine("AppOfTheDayU5.Clicked"); }
}
