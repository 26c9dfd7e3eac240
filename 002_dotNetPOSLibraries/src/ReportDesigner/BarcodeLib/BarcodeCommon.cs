using System;
using System.Collections.Generic;

namespace ReportDesigner.BarcodeLib
{
  abstract class BarcodeCommon
  {
    protected string Raw_Data = "";
    protected List<string> _Errors = new List<string>();

    /// <summary>
    /// Returns the data that was encoded
    /// </summary>
    public string RawData
    {
      get { return Raw_Data; }
    }

    /// <summary>
    /// Error messages
    /// </summary>
    public List<String> Errors
    {
      get { return _Errors; }
    }

    /// <summary>
    /// Adds error to a list and throws a new exception
    /// </summary>
    /// <param name="ErrorMessage">Description of error</param>
    public void Error(string ErrorMessage)
    {
      // Records the message and then throws, so code after a call to Error never runs. Messages
      // pile up in Errors for the life of the instance.
      _Errors.Add(ErrorMessage);
      throw new Exception(ErrorMessage);
    }

    /// <summary>
    /// Determines whether a string contains all numeric characters
    /// </summary>
    /// <param name="input">The string to check</param>
    /// <returns>True if the string is all numeric</returns>
    public bool IsNumeric(string input)
    {
      try
      {
        int n = 0;
        // int.TryParse also accepts a sign or surrounding spaces, so "-12" and " 5" pass. Longer
        // strings fall back to a per-character check that allows any Unicode decimal digit. An
        // empty string returns true. Null makes the loop throw, so it returns false.
        if (!int.TryParse(input,out n))
        {          
          foreach (char c in input)
            if (!Char.IsDigit(c)) return false;
        }
        return true;
      }
      catch
      {
        return false;
      }
    }    
  }
}
