/*
 * Immutable pairing of a RepositorySource with the text shown for it, both fixed by the
 * constructor.
 */
namespace DeskUpdate.UI.ViewModels.Panels.Start
{
    public class SourceEntry
    {
        public SourceEntry(RepositorySource repositorySource, string text)
        {
            RepositorySource = repositorySource;
            Text = text;
        }

        public RepositorySource RepositorySource { get; }

        public string Text { get; }
    }
}
