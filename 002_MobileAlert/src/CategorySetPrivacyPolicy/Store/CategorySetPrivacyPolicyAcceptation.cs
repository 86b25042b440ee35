/*
 * Record of one privacy policy acceptance, holding the policy version, URL, name and a date.
 * DisplayName joins the name and the date with a space, and the date is formatted with the current
 * culture's default DateTime format.
 */
using System;

namespace MobileAlert.CategorySetPrivacyPolicy.Store
{
    public class CategorySetPrivacyPolicyAcceptation
    {
        public string Version { get; set; }

        public string Url { get; set; }

        public string Name { get; set; }

        public DateTime Date { get; set; }

        public string DisplayName => $"{Name} {Date}";

        public CategorySetPrivacyPolicyAcceptation(string version, string url, string name, DateTime date)
        {
            Version = version;
            Url = url;
            Name = name;
            Date = date;
        }
    }
}
