/*
 * Builds the display text for one exception: a head line, a description formatted from a resource,
 * and a details string made from the messages of its inner exceptions. The constructor fills every
 * field once, and the getters only read them back. OpenPelvitiaSupportWebsite hands the support
 * URL resource to the shell.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using Resources = DeskUpdate.UI.Properties.Resources;

namespace DeskUpdate.UI.ViewModels.Exceptions
{
  public class ExceptionViewModel
  {
    private readonly string _exceptionMessage;
    private readonly string _exceptionMessageDetails;
    private readonly string _headText;
    private readonly string _description;
    private readonly bool _showPelvitiaSupportLink;

    public ExceptionViewModel(Exception exception, string head, string additionalDescription = null)
    {
      _headText = head;
      _exceptionMessage = exception.Message;
      // The resource is formatted with a newline as argument 0 and the exception message as
      // argument 1. An extra description, when given, follows after one blank line.
      _description = string.Format(Resources.Exception_Description_GeneralException, Environment.NewLine, exception.Message);
      _showPelvitiaSupportLink = true;

      if (!string.IsNullOrWhiteSpace(additionalDescription))
        _description = $"{_description}{Environment.NewLine}{Environment.NewLine}{additionalDescription}";

      // This runs last. _exceptionMessageDetails is still null at this point, so the StringBuilder
      // in GetExceptionDetails starts out empty.
      _exceptionMessageDetails = GetExceptionDetails(exception);
    }

    public string ExceptionMessage { get { return _exceptionMessage; } }
    public string ExceptionMessageDetails { get { return _exceptionMessageDetails; } }
    public bool ExceptionDetailsVisible { get { return !string.IsNullOrWhiteSpace(_exceptionMessageDetails); } }
    public string HeadText { get { return _headText; } }
    public string Description { get { return _description; } }
    public bool ShowPelvitiaSupportLink { get { return _showPelvitiaSupportLink; } }

    public void OpenPelvitiaSupportWebsite()
    {
      Process.Start(Resources.Exception_SupportContactFormLinkUrl);
    }

    /// <summary>
    /// Walks the InnerException chain but never the outer exception itself, so an exception with no
    /// inner one yields an empty string and ExceptionDetailsVisible becomes false.
    /// </summary>
    private string GetExceptionDetails(Exception exception)
    {
      var messages = new HashSet<string>();
      var message = new StringBuilder(_exceptionMessageDetails);
      Exception innerException;

      while((innerException = exception.InnerException) != null)
      {
        var innerExceptionMessage = innerException.Message.Trim();
        // Messages are trimmed first, so a whitespace-only message counts as empty and is skipped.
        // A message text already seen further up the chain is also skipped.
        if (!messages.Contains(innerExceptionMessage) && !string.IsNullOrEmpty(innerExceptionMessage))
        {
          if (message.Length > 0)
            message.Insert(0, Environment.NewLine, 2);

          message.Insert(0, innerExceptionMessage);
          messages.Add(innerExceptionMessage);
        }

        exception = innerException;
      }

      return message.ToString();
    }
  }
}
