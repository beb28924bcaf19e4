/*
 * Holds a property name, an error message and a severity for one validation result. It also
 * exposes the severity as a color name for display.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GarlaNix
{
    public class ValidationErrorObject
    {
        private String _property;
        private String _error;
        private SeverityLevel _severity;

        public ValidationErrorObject(String property, String error, SeverityLevel severity)
        {
            _property = property;
            _error = error;
            _severity = severity;
        }

        public String Property { get { return _property; } set { _property = value; } }
        public String Error { get { return _error; } set { _error = value; } }
        public SeverityLevel Severity { get { return _severity; } set { _severity = value; } }
        public string Color
        {
            get
            {
                // Green is the result for any severity not listed below. Error and DataError both
                // map to Red, and Warning maps to Orange.
                string result = "Green";

                switch (_severity)
                {
                    case SeverityLevel.Error: result = "Red"; break;
                    case SeverityLevel.DataError: result = "Red"; break;
                    case SeverityLevel.Warning: result = "Orange"; break;
                }

                return result;
            }
        }
    }
}
