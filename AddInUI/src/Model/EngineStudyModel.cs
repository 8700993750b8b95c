namespace AddInUI.Model
{
    /// <summary>One training text: its title (the file name), file path and content.</summary>
    public class EngineStudyModel : ViewModelBase
    {
        private string title;
        private string path;
        private string content;

        public EngineStudyModel(string title, string path, string content)
        {
            this.title = title;
            this.path = path;
            this.content = content;
        }

        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged("Title"); }
        }

        public string Path
        {
            get { return path; }
            set { path = value; OnPropertyChanged("Path"); }
        }

        public string Content
        {
            get { return content; }
            set { content = value; OnPropertyChanged("Content"); }
        }

        public void copyTo(EngineStudyModel other)
        {
            other.Title = Title;
            other.Path = Path;
            other.Content = Content;
        }

        /// <summary>Equal when title, path and content are (the edit window compares with its snapshot).</summary>
        public override bool Equals(object obj)
        {
            var other = obj as EngineStudyModel;
            return other != null && other.Title == Title && other.Path == Path && other.Content == Content;
        }

        /// <summary>The fields change while the model is bound, so the hash may not depend on them.</summary>
        public override int GetHashCode()
        {
            return 0;
        }
    }
}
