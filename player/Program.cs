// The start command: boots the game and reads the user's commands from standard input, one a line.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            using (Session session = Session.Boot(Console.WriteLine))
            {
                string line;
                while (!session.Ended && (line = Console.ReadLine()) != null)
                {
                    session.Execute(line);
                }
            }
            return 0;
        }
    }
}
