using System;

namespace VisualBackground
{
    class Program
    {
        static void Main(string[] args)
        {
            String version = "2.0.0";
            Console.WriteLine("当前版本:"+ version);

            String websocketPort = "8709";
            if(args.Length>0)
            {
                websocketPort = args[0];
            }
            PictureSend pictureSend = new PictureSend();
            pictureSend.Start(websocketPort);

            // Started by VisualCourt's Camera with no console input, ReadLine returns at once: then the server runs until EXIT.
            if (Console.ReadLine() == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

    }
}
