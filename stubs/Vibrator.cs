// Stand-in for the phone's vibrator: it prints each buzz.
public class Vibrator
{
    public void vibrate(long milliseconds)
    {
        System.Console.WriteLine("vibrate: " + milliseconds + " ms");
    }
}
