/*
 * Assembly-level attribute, allowed once per assembly, that stores the one string given to its
 * constructor and exposes it read-only through ExtraVersionInformation.
 */
using System;

namespace DraveRia
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class ExtraVersionInformationAttribute : Attribute
    {
        private string m_extraVersionInformation;

        public ExtraVersionInformationAttribute(string extraVersionInformation)
        {
            m_extraVersionInformation = extraVersionInformation;
        }

        public string ExtraVersionInformation
        {
            get { return m_extraVersionInformation; }
        }
    }
}
