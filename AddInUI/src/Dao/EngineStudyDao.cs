/*
 * Stores each study text as its own file in a single directory, using the model's title as the
 * file name plus a fixed extension. getEngineStudyViewModel reads every matching file into a new
 * view model and selects the first one. isHaveSameName reloads the whole directory for each check,
 * and add and update use it to reject titles that are already taken before they write UTF-8
 * content. getAllContent joins every stored text for upload. The directory on disk is the only
 * state these methods share.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;

namespace AddInUI.Dao
{
    public class EngineStudyDao
    {
        /// <summary>
        /// The title is used verbatim: for a title "abc", the path is the directory joined with
        /// "abc" plus the extension.
        /// </summary>
        public static string getFilePath(string title)
        {
            return Path.Combine(Model.EngineStudyViewModel.directory, title + Model.EngineStudyViewModel.fileExtention);
        }

        public static Model.EngineStudyViewModel getEngineStudyViewModel()
        {
            Model.EngineStudyViewModel viewModel = new Model.EngineStudyViewModel();
            viewModel.EngineStudyModels = new ObservableCollection<Model.EngineStudyModel>();
            // Creating the directory here lets GetFiles below run on a first use, when nothing
            // exists yet.
            if (!Directory.Exists(Model.EngineStudyViewModel.directory))
            {
                Directory.CreateDirectory(Model.EngineStudyViewModel.directory);
            }
            viewModel.EngineStudyModels.Clear();
            DirectoryInfo info = new DirectoryInfo(Model.EngineStudyViewModel.directory);
            foreach (FileInfo file in info.GetFiles())
            {
                // FileInfo.Extension includes the leading dot and the comparison is an exact,
                // case-sensitive string match, so any other file in the directory is skipped.
                if (file.Extension == Model.EngineStudyViewModel.fileExtention)
                {
                    using (StreamReader sr = file.OpenText())
                    {
                        string content = sr.ReadToEnd();
                        Model.EngineStudyModel engineStudyModel = new Model.EngineStudyModel(
                            Model.EngineStudyViewModel.getFileName(file),
                            file.FullName,
                            content);
                        viewModel.EngineStudyModels.Add(engineStudyModel);
                    }
                }
            }
            // If the directory holds no matching files, currentModel stays unassigned.
            if (viewModel.EngineStudyModels.Count > 0)
            {
                viewModel.currentModel = viewModel.EngineStudyModels[0];
            }
            return viewModel;
        }
        
        /// <summary>
        /// Each call re-reads the content of every file just to compare titles, so its cost grows
        /// with the size of the collection.
        /// </summary>
        private static bool isHaveSameName(string name)
        {
            Model.EngineStudyViewModel viewModel = getEngineStudyViewModel();
            foreach(Model.EngineStudyModel model in viewModel.EngineStudyModels)
            {
                if (model.Title == name)
                    return true;
            }
            return false;
        }

        public static void update(Model.EngineStudyModel model)
        {
            FileInfo info = new FileInfo(model.Path);
            // The conflict check runs only when the title differs from the current file name, so
            // saving a model under its own title does not collide with itself.
            if (model.Title != Model.EngineStudyViewModel.getFileName(info))
            {
                if (isHaveSameName(model.Title))
                {
                    throw new ArgumentException("名称冲突！");
                }
            }
            if (!info.Exists)
            {
                info.Create().Close();
            }
            // FileMode.Create truncates the file, so if the new content is shorter than the old,
            // no old bytes are left at the end.
            using (StreamWriter sw = new StreamWriter(info.Open(FileMode.Create, FileAccess.Write), Encoding.UTF8, 1024))
            {
                sw.Write(model.Content);
            }
            // The content is written under the old name and then the file is renamed. Path is
            // updated so that later update or delete calls find the renamed file.
            if (model.Title != Model.EngineStudyViewModel.getFileName(info))
            {
                info.MoveTo(Path.Combine(info.DirectoryName, model.Title + Model.EngineStudyViewModel.fileExtention));
                model.Path = info.FullName;
            }
        }
        public static void add(Model.EngineStudyModel model)
        {
            if (isHaveSameName(model.Title))
                throw new ArgumentException("名称冲突！");
            // Path is always rebuilt from the title, replacing any value the caller had set.
            model.Path = getFilePath(model.Title);
            FileInfo info = new FileInfo(model.Path);
            if (!info.Exists)
            {
                info.Create().Close();
            }
            using (StreamWriter sw = new StreamWriter(info.OpenWrite(), Encoding.UTF8, 1024))
            {
                sw.Write(model.Content);
            }
        }

        public static void delete(Model.EngineStudyModel model)
        {
            // Deleting a model whose file is already gone does nothing.
            if (File.Exists(model.Path))
            {
                File.Delete(model.Path);
            }
        }

        public static string getAllContent()
        {
            string content = "";
            // Unlike getEngineStudyViewModel, this does not create the directory, and
            // DirectoryInfo.GetFiles throws if the directory does not exist.
            DirectoryInfo info = new DirectoryInfo(Model.EngineStudyViewModel.directory);
            foreach (FileInfo file in info.GetFiles())
            {
                if (file.Extension == Model.EngineStudyViewModel.fileExtention)
                {
                    using (StreamReader sr = file.OpenText())
                    {
                        content += sr.ReadToEnd();
                        // Each file is followed by a newline, so two files holding "a" and "b"
                        // produce "a", newline, "b", newline, and the texts stay separate.
                        content += Environment.NewLine;
                    }
                }
            }
            return content;
        }
    }
}
