/*
 * Sealed entity describing a stored file: container, name, content type, URL, original name and
 * folder, disk path and size in bytes, with limits of 300 or 500 characters on the name fields.
 */
using System.ComponentModel.DataAnnotations;
using GenericRepository.CoreInterfaces;

namespace Jaldezo.Shared.Entities;

public sealed class UploadedFile : ISaveable<string>, ISaveableCreate
{
	public string   Id              { get; set; }
	public DateTime DateCreatedUtc  { get; set; }
	
	[StringLength(300)]
	public string   Container         { get; set; }
	
	[StringLength(300)]
	public string   FileName          { get; set; }
	
	[StringLength(300)]
	public string   ContentType       { get; set; }
	
	public string   Url               { get; set; }
	
	[StringLength(500)]
	public string   OriginalFileName  { get; set; }
	
	[StringLength(500)]
	public string   OriginalFolderName { get; set; }
	
	public string   TempFullFilePath  { get; set; } //Original complete Path of the file which was saved on File System
	public string   FilePathOnDisk    { get; set; }
	public long     FileSizeInBytes   { get; set; }
	/// <summary>
	/// Neither image collection is initialized, so both are null on a new instance until set or
	/// loaded.
	/// </summary>
	public ICollection<EventImage> EventImages { get; set; }
	
	public ICollection<FacilityImage> FacilityImages { get; set; }
}
