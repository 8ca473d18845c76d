using System;
using System.Text;
using ZendeRio.Security.Cryptography;

namespace ZendeRio.BHO.Settings
{
    /// <summary>
    /// Analyses one address held at construction. Every property below recomputes its value from
    /// that address on each read, and nothing is cached.
    /// </summary>
    public class RewriterMethods
    {
        #region Fields (1)

        private readonly string _baseUrl;
        #endregion Fields

        #region Constructors (1)

        public RewriterMethods(string url)
        {
            _baseUrl = url;
        }

        #endregion Constructors

        /// <summary>
        /// Gets the base url.
        /// </summary>
        /// <value>
        /// The base url.
        /// </value>
        public string BaseUrl
        {
            get
            {
                return _baseUrl;
            }
        }

        /// <summary>
        /// Gets the index of args.
        /// </summary>
        /// <value>
        /// The index of args.
        /// </value>
        public int IndexOfArgs
        {
            get
            {
                return GetIndexOfArgs(BaseUrl);
            }
        }

        /// <summary>
        /// Gets the index of url.
        /// </summary>
        /// <value>
        /// The index of url.
        /// </value>
        public int IndexOfUrl
        {
            get
            {
                return GetIndexOfUrl(BaseUrl);
            }
        }

        /// <summary>
        /// Gets the index of encoded url.
        /// </summary>
        /// <value>
        /// The index of encoded url.
        /// </value>
        public int IndexOfEncodedUrl
        {
            get
            {
                return GetIndexOfEncodedUrl(BaseUrl);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is url doubled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is url doubled; otherwise, <c>false</c>.
        /// </value>
        public bool IsUrlDoubled
        {
            get
            {
                return UrlDoubled(BaseUrl);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is url doubled encoded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is url doubled encoded; otherwise, <c>false</c>.
        /// </value>
        public bool IsUrlDoubledEncoded
        {
            get
            {
                return UrlDoubledEncoded(BaseUrl);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is URL russian.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is URL russian; otherwise, <c>false</c>.
        /// </value>
        public bool IsUrlRussian
        {
            get
            {
                return UrlRussian(BaseUrl);
            }
        }

        /// <summary>
        /// Gets the second URL.
        /// </summary>
        /// <value>
        /// The second URL.
        /// </value>
        public string SecondUrl
        {
            get
            {
                return GetSecondUrl(BaseUrl);
            }
        }

        /// <summary>
        /// Gets the second encoded URL.
        /// </summary>
        /// <value>
        /// The second encoded URL.
        /// </value>
        public string SecondEncodedUrl
        {
            get
            {
                return GetSecondEncodedUrl(BaseUrl);
            }
        }

        /// <summary>
        /// Gets the English URL.
        /// </summary>
        /// <value>
        /// The English URL.
        /// </value>
        public string EnglishUrl
        {
            get
            {
                return GetEnglishUrl(BaseUrl);
            }
        }

        #region Methods (10)


        /// <summary>
        /// Gets the index of args.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>Index of Args</returns>
        public static int GetIndexOfArgs(string url)
        {
            // Returns -1 when there is no '?'. Callers add 1 to this, so the later searches then
            // start at index 0 and scan the whole address.
            return url.IndexOf('?');
        }

        /// <summary>
        /// Gets the index of URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>Index of URL</returns>
        public static int GetIndexOfUrl(string url)
        {
            return url.IndexOf("http", GetIndexOfArgs(url) + 1, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Gets the index of encoded URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>Index if ecoded Url</returns>
        public static int GetIndexOfEncodedUrl(string url)
        {
            // This finds the literal marker "aHR0" after the first '?', ignoring case, using the
            // same start rule as GetIndexOfUrl.
            return url.IndexOf("aHR0", GetIndexOfArgs(url) + 1, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Urls the doubled.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns><c>true</c> if Url is doubled</returns>
        public static bool UrlDoubled(string url)
        {
            // The test is "> 0", not "> -1", so a match at index 0 does not count. With no '?', an
            // address that itself begins with "http" finds itself at 0 and is not reported as
            // doubled.
            return GetIndexOfUrl(url) > 0;
        }

        /// <summary>
        /// Urls the doubled encoded.
        /// </summary>
        /// <param name="url">Encoded URL</param>
        /// <returns><c>true</c> if encoded url is doubled</returns>
        public static bool UrlDoubledEncoded(string url)
        {
            // As in UrlDoubled, a marker found at index 0 is not counted as a second address.
            return GetIndexOfEncodedUrl(url) > 0;
        }

        /// <summary>
        /// Determines whether [is URL russian] [the specified URL].
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>
        /// 	<c>true</c> if [is URL russian] [the specified URL]; otherwise, <c>false</c>.
        /// </returns>
        public static bool UrlRussian(string url)
        {
            // A null or empty address is never treated as Russian, which keeps the indexing below
            // from failing.
            bool isRussian = !string.IsNullOrEmpty(url);
            if (isRussian)
            {
                int idx = url.IndexOf("//");
                // The length check keeps idx + 2 inside the string when the address ends with
                // "//".
                isRussian = idx > -1 && url.Length > idx + 2 && IsRussianChar(url[idx + 2]);
            }
            return isRussian;
        }

        private static bool IsRussianChar(char ch)
        {
            // 'Ё' and 'ё' lie outside the А–Я and а–я ranges, so they are tested separately.
            return ch >= 'А' && ch <= 'Я' || ch >= 'а' && ch <= 'я' || ch == 'Ё' || ch == 'ё';
        }


        /// <summary>
        /// Gets the second URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>Second URL</returns>
        public static string GetSecondUrl(string url)
        {
            // Returns an empty string, never null, when no embedded "http" is found.
            string newUrl = string.Empty;
            if (UrlDoubled(url))
            {
                // The result runs from the embedded "http" to the end of the address, so any later
                // outer parameters are included until cut below.
                newUrl = url.Substring(GetIndexOfUrl(url));
                if (newUrl.IndexOf('&') > 0 && newUrl.IndexOf('?') == -1)
                {
                    newUrl = newUrl.Substring(0, newUrl.IndexOf('&'));
                }
                // Decoding comes after the cut, so an encoded %26 inside the embedded address does
                // not end it early.
                newUrl = System.Web.HttpUtility.UrlDecode(newUrl);
            }

            return newUrl;
        }

        /// <summary>
        /// Converts the Russian Browser URL to English
        /// </summary>
        /// <param name="url">Russian URL</param>
        /// <returns>English URL</returns>
        public static string GetEnglishUrl(string url)
        {
            // Passing a null address throws here when Length is read. The result always has the
            // same length as the input, because each character maps to exactly one character.
            StringBuilder buf = new StringBuilder(url.Length);
            char ch2;
            foreach (char ch in url)
            {
                // Only Cyrillic letters are remapped, and all other characters pass through
                // unchanged. Each Cyrillic letter becomes the Latin-layout character on the same
                // key, so "рфкф" becomes "hara".
                if (IsRussianChar(ch))
                {
                    // Any Cyrillic letter not listed below is copied unchanged.
                    ch2 = ch;
                    switch (ch)
                    {
                        case '/': ch2 = '|'; break;
                        case ',': ch2 = '?'; break;
                        case '"': ch2 = '@'; break;
                        case ';': ch2 = '$'; break;
                        case ':': ch2 = '^'; break;
                        case '.': ch2 = '/'; break;
                        case 'Й': ch2 = 'Q'; break;
                        case 'Ц': ch2 = 'W'; break;
                        case 'У': ch2 = 'E'; break;
                        case 'К': ch2 = 'R'; break;
                        case 'Е': ch2 = 'T'; break;
                        case 'Н': ch2 = 'Y'; break;
                        case 'Г': ch2 = 'U'; break;
                        case 'Ш': ch2 = 'I'; break;
                        case 'Щ': ch2 = 'O'; break;
                        case 'З': ch2 = 'P'; break;
                        case 'Х': ch2 = '{'; break;
                        case 'Ъ': ch2 = '}'; break;
                        case 'Ф': ch2 = 'A'; break;
                        case 'Ы': ch2 = 'S'; break;
                        case 'В': ch2 = 'D'; break;
                        case 'А': ch2 = 'F'; break;
                        case 'П': ch2 = 'G'; break;
                        case 'Р': ch2 = 'H'; break;
                        case 'О': ch2 = 'J'; break;
                        case 'Л': ch2 = 'K'; break;
                        case 'Д': ch2 = 'L'; break;
                        case 'Ж': ch2 = ':'; break;
                        case 'Э': ch2 = '"'; break;
                        case 'Я': ch2 = 'Z'; break;
                        case 'Ч': ch2 = 'X'; break;
                        case 'С': ch2 = 'C'; break;
                        case 'М': ch2 = 'V'; break;
                        case 'И': ch2 = 'B'; break;
                        case 'Т': ch2 = 'N'; break;
                        case 'Ь': ch2 = 'M'; break;
                        case 'Б': ch2 = '<'; break;
                        case 'Ю': ch2 = '>'; break;
                        case '№': ch2 = '#'; break;
                        case '?': ch2 = '&'; break;
                        case 'Ё': ch2 = '~'; break;
                        case 'й': ch2 = 'q'; break;
                        case 'ц': ch2 = 'w'; break;
                        case 'у': ch2 = 'e'; break;
                        case 'к': ch2 = 'r'; break;
                        case 'е': ch2 = 't'; break;
                        case 'н': ch2 = 'y'; break;
                        case 'г': ch2 = 'u'; break;
                        case 'ш': ch2 = 'i'; break;
                        case 'щ': ch2 = 'o'; break;
                        case 'з': ch2 = 'p'; break;
                        case 'х': ch2 = '['; break;
                        case 'ъ': ch2 = ']'; break;
                        case 'ф': ch2 = 'a'; break;
                        case 'ы': ch2 = 's'; break;
                        case 'в': ch2 = 'd'; break;
                        case 'а': ch2 = 'f'; break;
                        case 'п': ch2 = 'g'; break;
                        case 'р': ch2 = 'h'; break;
                        case 'о': ch2 = 'j'; break;
                        case 'л': ch2 = 'k'; break;
                        case 'д': ch2 = 'l'; break;
                        case 'ж': ch2 = ';'; break;
                        case 'э': ch2 = '\''; break;
                        case 'я': ch2 = 'z'; break;
                        case 'ч': ch2 = 'x'; break;
                        case 'с': ch2 = 'c'; break;
                        case 'м': ch2 = 'v'; break;
                        case 'и': ch2 = 'b'; break;
                        case 'т': ch2 = 'n'; break;
                        case 'ь': ch2 = 'm'; break;
                        case 'б': ch2 = ','; break;
                        case 'ю': ch2 = '.'; break;
                        case 'ё': ch2 = '`'; break;
                    }
                    buf.Append(ch2);
                }
                else
                {
                    buf.Append(ch);
                }
            }
            return buf.ToString();
        }

        /// <summary>
        /// Gets the second encoded URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>Second URL</returns>
        public static string GetSecondEncodedUrl(string url)
        {
            // Returns an empty string, never null, when there is no marker or when decoding fails.
            string newUrl = string.Empty;
            if (UrlDoubledEncoded(url))
            {
                newUrl = url.Substring(GetIndexOfEncodedUrl(url));
                // Unlike GetSecondUrl, this always cuts at the first '&', because the encoded part
                // is read as a single parameter value.
                if (newUrl.IndexOf('&') > 0)
                {
                    newUrl = newUrl.Substring(0, newUrl.IndexOf('&'));
                }
                // Leading and trailing '~' and '/' characters are removed before decoding.
                newUrl = newUrl.Trim(new char[] { '~', '/' });
                try
                {
                    // After decoding, "&amp;" entities are turned back into plain '&'.
                    newUrl = Base64Encryption.Decrypt(newUrl);
                    newUrl = newUrl.Replace("&amp;", "&");
                }
                catch (Exception)
                {
                    newUrl = string.Empty;
                }
            }
            return newUrl;
        }

        #endregion Methods
    }
}
