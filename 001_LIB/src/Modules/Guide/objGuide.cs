/*
 * Holds one guide entry for display: id, title, display type, link, image index and selection
 * flag, with no logic.
 */
namespace LIB.Modules.Guide
{
    public class objGuide
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string TypeDisplay { get; set; }
        public string Url { get; set; }
        public int ImageIndex { get; set; }
        public bool IsSelect { get; set; }
        public objGuide() { }
        /// <summary>
        /// Copies each argument into the property of the same name.
        /// </summary>
        public objGuide(string Id,string Title,string TypeDisplay,string Url,int ImageIndex,bool isSelect)
        {
            this.Id = Id;
            this.Title = Title;
            this.TypeDisplay = TypeDisplay;
            this.Url = Url;
            this.ImageIndex = ImageIndex;
            IsSelect = isSelect;
        }
    }
}
