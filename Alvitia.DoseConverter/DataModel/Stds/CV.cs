namespace Alvitia.DoseConverter.DataModel.Stds
{
    // A coded value: the code and its display name.
    public class CV
    {
        public string V { get; set; }
        public string DN { get; set; }
    }
}
