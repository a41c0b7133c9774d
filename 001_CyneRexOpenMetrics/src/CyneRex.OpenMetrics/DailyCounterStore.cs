using System;
using Microsoft.Extensions.Logging;

internal sealed class DailyCounterStore
{
	private readonly ILogger<PeriodicWorkerService> logger;

	private readonly string counterPath;

	private readonly string mutexName;

	public DailyCounterStore(ILogger<PeriodicWorkerService> logger)
	{
		this.logger = logger;
		string path = global::System.IO.Path.Combine(global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.ApplicationData), StringTable.hm(489549632), StringTable.hm(489549050), StringTable.hm(489549037));
		if (!global::System.IO.Directory.Exists(path))
		{
			global::System.IO.Directory.CreateDirectory(path);
		}
		counterPath = global::System.IO.Path.Combine(path, StringTable.hm(489548957));
		mutexName = counterPath.Replace(StringTable.hm(489548941), string.Empty);
		ResetIfStale();
	}

	public void ResetIfStale()
	{
		try
		{
			global::System.IO.FileInfo fileInfo = new global::System.IO.FileInfo(counterPath);
			if (fileInfo.Exists)
			{
				global::System.DateTime lastWriteTimeUtc = fileInfo.LastWriteTimeUtc;
				global::System.DateTime utcNow = global::System.DateTime.UtcNow;
				if (lastWriteTimeUtc.Date != utcNow.Date)
				{
					TrySaveCount(0);
				}
			}
		}
		catch (Exception ex)
		{
			logger.LogError(ex.Message, global::System.Array.Empty<object>());
		}
	}

	public void TrySaveCount(int requests)
	{
		try
		{
			WriteCount(requests);
		}
		catch (Exception ex)
		{
			logger.LogError(ex.Message, global::System.Array.Empty<object>());
		}
	}

	public int ReadCount()
	{
		try
		{
			return ReadCountFromFile();
		}
		catch (Exception ex)
		{
			logger.LogError(ex.Message, global::System.Array.Empty<object>());
		}
		return int.MaxValue;
	}

	private void WriteCount(int requests)
	{
		using global::System.Threading.Mutex mutex = new global::System.Threading.Mutex(false, mutexName);
		bool ownsMutex = true;
		try
		{
			ownsMutex = mutex.WaitOne(1000);
			using (global::System.IO.MemoryMappedFiles.MemoryMappedFile memoryMappedFile = global::System.IO.MemoryMappedFiles.MemoryMappedFile.CreateFromFile(counterPath, global::System.IO.FileMode.OpenOrCreate, StringTable.hm(489548933), 4L, global::System.IO.MemoryMappedFiles.MemoryMappedFileAccess.ReadWrite))
			{
				using (global::System.IO.MemoryMappedFiles.MemoryMappedViewAccessor memoryMappedViewAccessor = memoryMappedFile.CreateViewAccessor(0L, 4L))
				{
					memoryMappedViewAccessor.Write(0L, requests);
				}
			}
			global::System.IO.File.SetLastWriteTimeUtc(counterPath, global::System.DateTime.UtcNow);
		}
		finally
		{
			if (ownsMutex)
			{
				mutex.ReleaseMutex();
			}
		}
	}

	private int ReadCountFromFile()
	{
		using global::System.Threading.Mutex mutex = new global::System.Threading.Mutex(false, mutexName);
		bool ownsMutex = true;
		try
		{
			ownsMutex = mutex.WaitOne(1000);
			using global::System.IO.MemoryMappedFiles.MemoryMappedFile memoryMappedFile = global::System.IO.MemoryMappedFiles.MemoryMappedFile.CreateFromFile(counterPath, global::System.IO.FileMode.OpenOrCreate, StringTable.hm(489548933), 4L, global::System.IO.MemoryMappedFiles.MemoryMappedFileAccess.ReadWrite);
			using global::System.IO.MemoryMappedFiles.MemoryMappedViewAccessor memoryMappedViewAccessor = memoryMappedFile.CreateViewAccessor(0L, 4L, global::System.IO.MemoryMappedFiles.MemoryMappedFileAccess.Read);
			return memoryMappedViewAccessor.ReadInt32(0L);
		}
		finally
		{
			if (ownsMutex)
			{
				mutex.ReleaseMutex();
			}
		}
	}
}
