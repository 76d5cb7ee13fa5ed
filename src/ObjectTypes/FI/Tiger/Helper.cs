/*
 * Joins the messages of an exception and its chain of inner exceptions, outermost first, skipping
 * empty ones. Messages A then B give "A\n\nB", and A alone gives "A\n".
 */
using System;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger
{
    public class Helper
    {
        public static string GetInnerErrors(Exception exception)
        {
            string Text = "";
            while (exception != null)
            {
                if (Text.Equals("") && !exception.Message.Equals(""))
                    Text = exception.Message + "\n";
                else if (!exception.Message.Equals(""))
                    Text+= "\n" + exception.Message;

                    exception = exception.InnerException;
            }
            return Text;
        }
    }
}
