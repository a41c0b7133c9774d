/*
 * Keeps one 32-bit counter in a four-byte memory-mapped file under the roaming application-data
 * folder and resets it to zero once per UTC day. Each read and write opens the file fresh, and a
 * named mutex derived from the file path serializes access across processes. The constructor makes
 * sure the directory exists, then calls ResetIfStale, which compares the file's last-write UTC
 * date with today's. Every public method catches exceptions and logs only their message.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Threading;
using Microsoft.Extensions.Logging;

internal sealed class DailyCounterStore
{
	private readonly ILogger<PeriodicWorkerService> logger;

	private readonly string counterPath;

	private readonly string mutexName;

	public DailyCounterStore(ILogger<PeriodicWorkerService> logger)
	{
		this.logger = logger;
		string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.GetString(489549632), StringTable.GetString(489549050), StringTable.GetString(489549037));
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		counterPath = Path.Combine(path, StringTable.GetString(489548957));
		// Deriving the name from the path means every process using the same file shares one
		// mutex.
		mutexName = counterPath.Replace(StringTable.GetString(489548941), string.Empty);
		ResetIfStale();
	}

	public void ResetIfStale()
	{
		try
		{
			FileInfo fileInfo = new FileInfo(counterPath);
			if (fileInfo.Exists)
			{
				// A missing file is left alone. A count last written at 23:59 UTC and checked at
				// 00:01 UTC has a different date, so it is zeroed.
				if (fileInfo.LastWriteTimeUtc.Date != DateTime.UtcNow.Date)
				{
					TrySaveCount(0);
				}
			}
		}
		catch (Exception ex)
		{
			logger.LogError(ex.Message);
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
			logger.LogError(ex.Message);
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
			logger.LogError(ex.Message);
		}
		// On failure this returns int.MaxValue rather than zero, so a failed read looks like the
		// largest possible count.
		return int.MaxValue;
	}

	private void WriteCount(int requests)
	{
		using Mutex mutex = new Mutex(false, mutexName);
		bool ownsMutex = true;
		try
		{
			// The wait gives up after one second, but the write still goes ahead without the
			// mutex. The finally releases the mutex only if it was acquired, because ReleaseMutex
			// throws for a thread that does not own it.
			ownsMutex = mutex.WaitOne(1000);
			using (MemoryMappedFile memoryMappedFile = MemoryMappedFile.CreateFromFile(counterPath, FileMode.OpenOrCreate, StringTable.GetString(489548933), 4L, MemoryMappedFileAccess.ReadWrite))
			{
				using (MemoryMappedViewAccessor memoryMappedViewAccessor = memoryMappedFile.CreateViewAccessor(0L, 4L))
				{
					memoryMappedViewAccessor.Write(0L, requests);
				}
			}
			// Stamping the time explicitly ties ResetIfStale's date check to this write.
			File.SetLastWriteTimeUtc(counterPath, DateTime.UtcNow);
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
		using Mutex mutex = new Mutex(false, mutexName);
		bool ownsMutex = true;
		try
		{
			ownsMutex = mutex.WaitOne(1000);
			using MemoryMappedFile memoryMappedFile = MemoryMappedFile.CreateFromFile(counterPath, FileMode.OpenOrCreate, StringTable.GetString(489548933), 4L, MemoryMappedFileAccess.ReadWrite);
			using MemoryMappedViewAccessor memoryMappedViewAccessor = memoryMappedFile.CreateViewAccessor(0L, 4L, MemoryMappedFileAccess.Read);
			// With OpenOrCreate and a capacity of 4, a missing file is created as four zero bytes,
			// so this read returns 0.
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
