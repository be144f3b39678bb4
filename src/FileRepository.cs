/*
 * Describes one stored file as returned by the server's file listing and shown as a row in
 * MainWindow's file grid.
 */
using System;

namespace CalbeFen
{
    public class FileRepository
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string OriginalName { get; set; }
        public string UUID { get; set; }
        public string Description { get; set; }
        public DateTime? Date { get; set; }
        public string UnitName { get; set; }

        public FileRepository() { }
    }
}
