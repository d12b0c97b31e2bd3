/*
 * Fields for one conference description in the GUI: id, page count, current page and policies.
 */
using System.Collections;

namespace NSSModel
{
    public class ConferenceDescriptionGUIRecord
    {
        public int m_nDescID = 0;
        public int m_nPages = 0;
        public int m_nCurPageNum = 0;
        public ArrayList m_alstPolicies = null;
    }
}
