using System;

internal static class DisposableExtensions
{
	public static IDisposable Combine(this IDisposable disposable, IDisposable otherDisposable)
	{
		return new CompositeDisposable(disposable, otherDisposable);
	}

	private sealed class CompositeDisposable : IDisposable
	{
		private readonly IDisposable first;

		private readonly IDisposable second;

		public CompositeDisposable(IDisposable first, IDisposable second)
		{
			this.first = first;
			this.second = second;
		}

		public void Dispose()
		{
			second?.Dispose();
			first?.Dispose();
		}
	}
}
