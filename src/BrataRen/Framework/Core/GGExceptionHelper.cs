/*
 * Builds GGException instances whose message starts with the error code in brackets. One overload
 * takes its text from GGCoreErrors.ERROR_MESSAGE_MAP and appends the source type, and the other
 * takes the text directly. Both fill placeholders from the optional arguments with string.Format.
 */
using System;
using System.Text;

namespace BrataRen.Framework.Core
{
    /// <summary>
    /// Exception helper.
    /// </summary>
    public static class GGExceptionHelper
    {
        public static GGException CreateException(int i_errorCode, Type i_source, string[] i_args = null)
        {
            if(!string.IsNullOrEmpty(GGCoreErrors.ERROR_MESSAGE_MAP[i_errorCode]))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("[").Append(i_errorCode).Append("] ");
                sb.Append(GGCoreErrors.ERROR_MESSAGE_MAP[i_errorCode]);
                sb.Append((i_source == null) ? " [source:undefined_source]" : " [source:" + i_source.FullName + "]");

                // For code 5, map text "Bad {0}", source Foo.Bar and args {"x"}, the result is
                // "[5] Bad x [source:Foo.Bar]". A null source gives the undefined_source tag
                // instead.
                string message = sb.ToString();
                if(i_args != null && i_args.Length > 0)
                    message = string.Format(message, i_args);

                return new GGException(i_errorCode, message);
            }
            // When the map text is null or empty, the arguments are dropped.
            return new GGException(i_errorCode, "[" +i_errorCode+ "] [message_not_defined]");
        }
        public static GGException CreateException(int i_errorCode, string i_message, string[] i_args = null)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[" + i_errorCode + "] ");
            // With no text, the arguments are listed raw by getArgsStr. With text but null args,
            // string.Format is skipped and the text is used as is.
            sb.Append(string.IsNullOrEmpty(i_message) ? " [message_not_defined] " + getArgsStr(i_args) : 
                i_args == null ? i_message : string.Format(i_message, i_args));
            return new GGException(i_errorCode, sb.ToString());
        }

        /// <summary>
        /// Joins the arguments as "[args:a, b]". Null or empty input gives an empty string.
        /// </summary>
        private static string getArgsStr(string[] i_args)
        {
            string toReturn = string.Empty;
            if(i_args != null && i_args.Length > 0)
            {
                toReturn = "[args:";
                for (int i = 0; i < i_args.Length; i++)
                {
                    toReturn += i_args[i];
                    if(i < i_args.Length-1)
                        toReturn += ", ";
                }
                toReturn += "]";
            }
            return toReturn;
        }
    }
}
