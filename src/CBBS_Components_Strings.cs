/*
 * Formats forum text for display: shortening previews, formatting dates, building author links,
 * turning text-area line breaks into <br>, linking URLs and e-mail addresses, sizing files,
 * proper-casing names, masking listed words and swapping markup tags from a DataSet. The methods
 * are independent and keep no state except ForumDetails, which only OutputAuthor reads. The two
 * link methods share one technique. The text is padded with spaces, and an upper-case copy of the
 * same length is scanned with <BR> blanked to four spaces. Matches are stored by position in a
 * SortedList and replaced from the last position backwards, so earlier positions stay valid.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Caching;
using Microsoft.Win32;
using IxveTix;

namespace IxveTix
{
    public class CBBS_Components_Strings
    {
        #region "Variables"

        /// <summary>
        /// Read only by OutputAuthor, and only for its ProperCaseName flag; leaving it null means
        /// names are shown as typed.
        /// </summary>
        public CBBS_Components_BBSDetails ForumDetails;

        #endregion

        #region "Methods"

        public string BuildPreviewString(string textToShorten)
        {
            int userDefinedTrimLength = 30;
            /* Try Catch in case there was an error parsing any of the settings - in
             * which case, it will default back to the default preview size. */
            try
            {
                // A missing or non-numeric previewTrimLength makes int.Parse throw, and the empty
                // catch keeps the default of 30.
                userDefinedTrimLength = int.Parse(ConfigurationSettings.AppSettings.Get("previewTrimLength"));
            }
            catch { }
            userDefinedTrimLength++; /* Add one as we need a blank space at the end */

            if (textToShorten.Length <= userDefinedTrimLength)
                return textToShorten;

            // LastIndexOf searches backwards from the limit, so the cut lands on the last space at
            // or before it. With the default limit of 31, 'the quick brown fox jumps over the lazy
            // dog' (43 characters) finds the space at 30 and returns 'the quick brown fox jumps
            // over ...'. Text with no space in that range is returned whole.
            int closestBlankSpace = textToShorten.LastIndexOf(" ", userDefinedTrimLength);
            if (closestBlankSpace == -1)
                return textToShorten;
            else
                return textToShorten.Substring(0, closestBlankSpace) + " ...";
        }

        public string OutputDateTime(object dateAndTime)
        {
            DateTime dt;
            string outputString;

            if (dateAndTime != DBNull.Value)
            {
                dt = (DateTime)dateAndTime;
                /* Get date and time format from web.config */
                try
                {
                    // A missing DateTimeFormat setting falls to the default through ??, and a
                    // setting that DateTime.ToString rejects as a format is caught and replaced by
                    // the same default.
                    outputString = dt.ToString(ConfigurationSettings.AppSettings["DateTimeFormat"] ?? "dd/MM/yyyy HH:mm");
                }
                catch
                {
                    outputString = dt.ToString("dd/MM/yyyy HH:mm");
                }
            }
            else
            {
                return String.Empty;
            }

            return outputString;
        }

        public string OutputAuthor(string sAuthorName, string sAuthorEmail, object authenticatedUser, object userID, bool bIsAnon, bool bIsAdmin, string cbbsId)
        {
            string sOutputString = "";

            // An empty author name counts as a deleted user only when no authenticated user name
            // is present; a logged-in name always takes precedence below.
            if (authenticatedUser == System.DBNull.Value || (string)authenticatedUser == String.Empty)
            {
                if (sAuthorName.Trim() == "")
                    return "Deleted User";
            }

            /* Get author name. If logged in user, use that instead. */
            if (authenticatedUser != DBNull.Value && authenticatedUser.ToString() != String.Empty)
            {
                // Logged-in authors are linked to a profile popup built from the LnkUserProfile
                // setting, userID and cbbsId; other authors get a mailto link with the e-mail
                // HTML-encoded.
                sAuthorName = authenticatedUser.ToString();
                sOutputString = "<a href=\"javascript:popupwindow('UserProfile','" + System.Configuration.ConfigurationSettings.AppSettings["LnkUserProfile"] + "?uid=" + userID.ToString() + "&cbbsid=" + cbbsId + "',400,400)\">";
            }
            else
            {
                /* Make name have 'proper' case - ie. make it nicer */
                if (ForumDetails != null && ForumDetails.ProperCaseName == true)
                    sAuthorName = this.ProperCase(sAuthorName);

                sOutputString = "<a href=\"mailto:" + HttpUtility.HtmlEncode(sAuthorEmail) + "\">";
            }

            // Anonymity is applied after the link is chosen. Admins still see the real name in
            // brackets and keep the link, while everyone else sees only 'Anonymous' and the link
            // is dropped by emptying sOutputString.
            if (bIsAnon)
            {
                if (bIsAdmin)
                {
                    sAuthorName = "Anonymous (" + sAuthorName.Trim() + ")";
                }
                else
                {
                    sAuthorName = "Anonymous";
                    sOutputString = "";
                }
            }

            // Only the name is encoded; the link prefix is added after encoding so its markup
            // survives.
            sAuthorName = HttpUtility.HtmlEncode(sAuthorName);

            if (sOutputString != String.Empty)
                sAuthorName = sOutputString + sAuthorName + "</a>";

            return sAuthorName;
        }

        public string TextAreaToHTML(string textToFormat)
        {
            byte[] asciiByte;
            /* First convert any new lines into <br>'s */
            asciiByte = new byte[1];
            asciiByte[0] = 10;
            // The line-feed pass runs first, so a CR LF pair becomes CR followed by <br> and the
            // carriage-return pass then removes the CR: 'a\r\nb' ends as 'a<br>b'. A lone CR is
            // dropped without a break.
            textToFormat = textToFormat.Replace(Encoding.ASCII.GetString(asciiByte), "<br>");

            /* Now remove any remaining new lines */
            asciiByte[0] = 13;
            return textToFormat.Replace(Encoding.ASCII.GetString(asciiByte), "");
        }

        public string LinkURLs(string sourceText, string target, bool showimages)
        {
            // The trailing pad guarantees FindSpecificLinkType always finds a space after each
            // URL; the final Trim removes both pads, along with any whitespace the text already
            // had at its ends.
            sourceText = " " + sourceText;
            sourceText += " ";

            // The copy must keep the same length as sourceText so that positions found in it index
            // the original. Replacing <BR> with exactly four spaces keeps the length and makes a
            // line break end a URL, and upper-casing makes prefix matching case-insensitive.
            string workingSourceText = sourceText.ToUpper().Replace("<BR>", "    ");
            SortedList links = new SortedList();

            FindSpecificLinkType("HTTP://", ref links, ref sourceText, ref workingSourceText);
            FindSpecificLinkType("HTTPS://", ref links, ref sourceText, ref workingSourceText);
            FindSpecificLinkType("WWW.", ref links, ref sourceText, ref workingSourceText);
            FindSpecificLinkType("FTP://", ref links, ref sourceText, ref workingSourceText);

            /* Have to work backwards - otherwise, if the url to process is on 'line 10', then
             * it will try and do it after a url was processed which was on 'line 11'. That would
             * mean it would process the wrong data. */
            for (int i = links.Count - 1; i >= 0; i--)
            {
                int pos = int.Parse(links.GetKey(i).ToString());
                string source = links.GetByIndex(i).ToString();

                /* Remove messy characters which might have been used to enclose the text for 
                 * normal browsing purposes */
                char[] charsToTrim = { ',', '.', '{', '}', '(', ')', '[', ']', '&', '!', '?', ':', '*' };
                source = source.TrimEnd(charsToTrim);
                int sourceLen = source.Length;
                if (sourceLen > 8)
                {
                    /* A quote would end the attribute the address is written into */
                    string href = source.Replace("'", "%27");
                    if (source.ToUpper().Substring(0, 4) == "WWW.")
                        href = "http://" + href;

                    string newLinkedURL = "";
                    if (showimages)
                    {
                        // With showimages, addresses ending in .gif or .jpg in any case become
                        // image tags instead of anchors.
                        if (source.ToUpper().EndsWith(".GIF") || source.ToUpper().EndsWith(".JPG"))
                            newLinkedURL = String.Format("<img src='{0}' target='{1}'>", href, target);
                        else
                            newLinkedURL = String.Format("<a href='{0}' target='{1}'>{2}</a>", href, target, source);
                    }
                    else
                        newLinkedURL = String.Format("<a href='{0}' target='{1}'>{2}</a>", href, target, source);

                    // Remove then Insert at pos replaces exactly the trimmed URL; because the loop
                    // runs from the highest position down, the change in length never shifts a
                    // position still to be processed.
                    sourceText = sourceText.Remove(pos, sourceLen);
                    sourceText = sourceText.Insert(pos, newLinkedURL);
                }
            }

            return sourceText.Trim();
        }

        public string LinkURLs(string sourceText)
        {
            // Opens links in a new window and shows images inline.
            return LinkURLs(sourceText, "_blank", true);
        }

        private void FindSpecificLinkType(string linkType, ref SortedList links, ref string sourceText, ref string workingSourceText)
        {
            linkType = linkType.ToUpper();

            int foundPos = 0, nextSpacePos = 0, urlLength = 0;
            string foundURL = "";

            do
            {
                foundPos = workingSourceText.IndexOf(linkType, foundPos);
                if (foundPos != -1)
                {
                    nextSpacePos = workingSourceText.IndexOf(" ", foundPos);
                    // nextSpacePos cannot be -1 because LinkURLs padded the text with a trailing
                    // space, so urlLength is always positive.
                    urlLength = nextSpacePos - foundPos;
                    foundURL = sourceText.Substring(foundPos, urlLength);
                    workingSourceText = workingSourceText.Remove(foundPos, urlLength);
                    /* This bit is very important - if it isn't there, it will loop. It is needed even
                     * though we are working with a copy of the string. */
                    workingSourceText = workingSourceText.Insert(foundPos, this.BlankSpace(urlLength));
                    // Keyed by start position, so the SortedList keeps links in text order for
                    // LinkURLs to walk backwards.
                    links[foundPos] = foundURL;
                    foundPos++;
                }
            } while (foundPos != -1);
        }

        public string LinkEmailAddresses(string sourceText)
        {
            sourceText = " " + sourceText;
            sourceText += " ";

            // Same equal-length, upper-cased working copy as in LinkURLs, so positions found in it
            // index sourceText.
            string workingSourceText = sourceText.ToUpper().Replace("<BR>", "    ");
            SortedList emailAddresses = new SortedList();

            FindEmailAddresses(ref emailAddresses, ref sourceText, ref workingSourceText);

            /* Have to work backwards - otherwise, if the url to process is on 'line 10', then
             * it will try and do it after a url was processed which was on 'line 11'. That would
             * mean it would process the wrong data. */
            for (int i = emailAddresses.Count - 1; i >= 0; i--)
            {
                int pos = int.Parse(emailAddresses.GetKey(i).ToString());
                string source = emailAddresses.GetByIndex(i).ToString();

                /* Remove any periods from the end. */
                char[] charsToTrim = { ',', '.', '{', '}', '(', ')', '[', ']', '&', '!', '?', ';', ':', '*', '<', '>', '-', '%', '!', '"', '£', '$', '^', '&', '*', '\\', '/' };
                source = source.TrimEnd(charsToTrim);
                int sourceLen = source.Length;
                source = source.TrimStart(charsToTrim);
                pos += sourceLen - source.Length;
                sourceLen = source.Length;

                /* Make sure only one @ symbol exists, which is not the first character, and add a link, but
                 * only if the email address is reasonably long. */
                int i_AtSymbol = source.IndexOf("@", 0);
                int i_AtSymbol_Last = source.LastIndexOf("@");
                if (i_AtSymbol == i_AtSymbol_Last && source.Substring(0, 1) != "@" && sourceLen > 7 && source.IndexOf(".", i_AtSymbol) != -1)
                {
                    string newLinkedURL = "";
                    newLinkedURL = String.Format("<a href='mailto:{0}'>{1}</a>", source.Replace("'", "%27"), source);
                    sourceText = sourceText.Remove(pos, sourceLen);
                    sourceText = sourceText.Insert(pos, newLinkedURL);
                }
            }

            return sourceText.Trim();
        }

        private void FindEmailAddresses(ref SortedList emailAddresses, ref string sourceText, ref string workingSourceText)
        {
            int lastSpacePosition = 0, nextSpacePos = 0, addressLength = 0;
            int foundPos = 0;
            string foundAddress = "";

            do
            {
                foundPos = workingSourceText.IndexOf("@", foundPos);
                if (foundPos != -1)
                {
                    // The address is taken as the whole space-delimited word around the @.
                    // LastIndexOf finds at worst the leading pad at 0 and IndexOf at worst the
                    // trailing pad, so both ends always exist.
                    lastSpacePosition = workingSourceText.LastIndexOf(" ", foundPos);
                    lastSpacePosition++; /* Start one more character on */
                    nextSpacePos = workingSourceText.IndexOf(" ", foundPos);
                    addressLength = nextSpacePos - lastSpacePosition;
                    foundAddress = sourceText.Substring(lastSpacePosition, addressLength);
                    // Keyed by the word's start, so several @ signs in one word collapse into one
                    // entry, which LinkEmailAddresses then rejects for having more than one @.
                    emailAddresses[lastSpacePosition] = foundAddress;
                    foundPos++;
                }
            } while (foundPos != -1);
        }

        /// <summary>
        /// Returns a run of icharacters spaces, or an empty string for zero or less;
        /// FindSpecificLinkType uses it to blank a match without changing the working copy's
        /// length.
        /// </summary>
        public string BlankSpace(int icharacters)
        {
            string blank = "";
            for (int i = 0; i < icharacters; i++)
            {
                blank += " ";
            }

            return blank;
        }

        public string FormatFileSize(string sBytes)
        {
            int iFileSize;
            try
            {
                /* Convert the input to an integer - if it fails, the user had
                 * passed something like 1.2mb */
                iFileSize = int.Parse(sBytes);
            }
            catch
            {
                // Non-integer input such as '1.2mb', and null, give an empty string.
                return "";
            }

            try
            {
                // For example, '500' gives '500 bytes', and '1536' gives '1 KB' because the
                // integer division drops the remainder before formatting. '1572864' gives '1.5
                // MB'.
                if (iFileSize < 1024)
                {
                    // simple bytes (no commas)
                    return sBytes + " bytes";
                }
                else if (iFileSize < 1024 * 1024)
                {
                    // whole kilobytes
                    return String.Format("{0:#,###}", (float)(iFileSize/1024)) + " KB";
                }
                else
                {
                    // megabytes, rounded to two decimal places
                    return String.Format("{0:#.##}", Math.Round(iFileSize / 1024f / 1024f, 2).ToString() ) + " MB";
                }
            }
            catch
            {
                return "";
            }
        }

        public string FormatFileSizeFromKb(string sKb)
        {
            int iConv;
            try
            {
                /* Convert the input to an integer - if it fails, the user had
                 * passed something like 1.2mb */
                iConv = int.Parse(sKb);
            }
            catch
            {
                return "";
            }

            // For example, '2' becomes 2048 bytes and so '2 KB'.
            int iBytes = iConv * 1024;
            return FormatFileSize(iBytes.ToString());
        }

        public string ProperCase(string s)
        {
            // Lower-cases first so only word starts end up capitalised. 'JOHN  smith' splits into
            // 'john', '' and 'smith', the empty piece keeps the double space, and the result is
            // 'John  Smith'.
            s = s.ToLower();
            string strOutput = "";
            char[] delim = { ' ' };
            string[] substrings = s.Split(delim);
            foreach (string substring in substrings)
            {
                if (substring.Length == 0)
                {
                    strOutput += ' ';
                    continue;
                }
                strOutput += Char.ToUpper(substring[0]);
                strOutput += substring.Substring(1, substring.Length - 1) + ' ';
            }
            /* Without the space added after the last word */
            return strOutput.Remove(strOutput.Length - 1);
        }

        public string FilterData(string _inputdata, string _obscenitylist, char _filterchar)
        {
           if (_obscenitylist.Trim() == string.Empty) return _inputdata;

            string[] _obscenitylistitems;

            string _obscenityitemtrim = string.Empty;
            // Characters that count as part of a word. A listed word is masked only when the
            // characters on both sides are outside this set or are the text's ends, so digits,
            // spaces and most other punctuation act as boundaries.
            string _acceptedchars = "abcdefghijklmnopqrstuvwxyz!\"£$%^&*()-+'@";
            string _previouschar = string.Empty;
            string _postchar = string.Empty;

            int _inputstart = 0;
            int _inputpos = 0;
            int _inputend = 0;
            bool _prevok = false;
            bool _postok = false;

            string _inputtext = string.Empty;
            string _outputfilter = string.Empty;

            _inputtext = _inputdata;

            // _inputtext is a lower-cased copy of the original and is never updated. Because every
            // mask has the same length as the word it replaces, its positions still line up with
            // _inputdata for the neighbour checks.
            _inputtext = _inputtext.ToLower();

            _obscenitylistitems = (_obscenitylist.Trim()).Split(',');

            for (int i = 0; i <= (_obscenitylistitems.Length - 1); i++)
            {
                /* process inputdata */
                _inputstart = 0;
                _inputpos = 0;
                _inputend = 0;

                _outputfilter = string.Empty;

                _obscenityitemtrim = _obscenitylistitems[i].ToString().Trim();

                _obscenityitemtrim = _obscenityitemtrim.ToLower();

                if (_obscenityitemtrim == string.Empty)
                    continue;

                // Each word is searched case-insensitively from _inputstart, which moves past
                // every hit whether or not it was masked. With list 'bad' and '*', 'Bad badge,
                // bad.' gives '*** badge, ***.', because in badge the word is followed by g, a
                // word character.
                while (_inputdata.ToLower().IndexOf(_obscenityitemtrim, _inputstart) != -1)
                {
                    _inputpos = _inputdata.ToLower().IndexOf(_obscenityitemtrim, _inputstart);

                    _inputend = _inputpos + _obscenityitemtrim.Length - 1;

                    if (_inputpos != -1)
                    {
                        if (_inputpos != 0)
                        {
                            _previouschar = _inputtext.Substring(_inputpos - 1, 1);

                            if (_acceptedchars.IndexOf(_previouschar) == -1)
                                _prevok = true;
                            else
                                _prevok = false;
                        }
                        else
                        {
                            _prevok = true;
                        }
                    }
                    else
                    {
                        _prevok = false;
                    }

                    if (_inputend < _inputtext.Length - 1)
                    {
                        _postchar = _inputtext.Substring(_inputend + 1, 1);

                        if (_acceptedchars.IndexOf(_postchar) == -1)
                            _postok = true;
                        else
                            _postok = false;
                    }
                    else
                    {
                        _postok = true;
                    }

                    if (_prevok == true)
                    {
                        if (_postok == true)
                        {
                            // The mask is the filter character repeated to the word's length.
                            _outputfilter = _outputfilter.PadLeft(_obscenityitemtrim.Length, _filterchar);

                            /* write filtered string to original input data */
                            if (_inputpos == 0)
                                _inputdata = _inputdata.Substring(0, 0) + _outputfilter + _inputdata.Substring((_inputend + 1));
                            else
                                _inputdata = _inputdata.Substring(0, _inputpos) + _outputfilter + _inputdata.Substring((_inputend + 1));
                        }
                    }

                    _inputstart = _inputend + 1;
                }

            }

            return _inputdata;
        }

        public string FormatText(string body, DataSet dsFormatting)
        {
            try
            {
                // Each row of the 'tag' table swaps an opening token for its converted form
                // everywhere in body, and swaps the closing token too when both closing columns
                // are non-null.
                if (dsFormatting != null && dsFormatting.Tables["tag"].Rows.Count > 0)
                {
                    foreach (DataRow dr in dsFormatting.Tables["tag"].Rows)
                    {
                        body = body.Replace(dr["open"].ToString(), dr["open_converted"].ToString());
                        if (dr["close"] != DBNull.Value && dr["close_converted"] != DBNull.Value)
                            body = body.Replace(dr["close"].ToString(), dr["close_converted"].ToString());
                    }
                }
            }
            catch { }
            // A missing table or column throws and the error is swallowed; replacements made
            // before the failure are kept, because body is updated row by row.
            return body;
        }

        #endregion

    }
}
