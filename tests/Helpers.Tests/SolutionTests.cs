/*
 * Reads a sample solution copied into the test output's Data folder and checks which of its
 * projects count as IIS web projects, and what WebProject.Create needs in the project XML.
 */
using System;
using System.IO;
using Helpers.VisualStudio;
using Xunit;

namespace Helpers.Tests
{
	public class SolutionTests
	{
		[Fact]
		public void Read_FindsTheIisWebProjectsOfASolution()
		{
			var solution = new Solution();
			solution.Read(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Web.sln"));

			// Of the two projects in Web.sln only Site uses IIS. Its URL path is what ToString
			// returns, and its release output paths come from the AnyCPU and x86 configurations.
			Assert.Equal(2, solution.ProjectPaths.Count);
			var webProject = Assert.Single(solution.WebProjects);
			Assert.Equal("Site", webProject.Name);
			Assert.Equal(new Uri("http://localhost/Site"), webProject.Uri);
			Assert.Equal("/Site", webProject.ToString());
			Assert.Equal(@"bin\Release\", webProject.ReleaseAnyCpu.OutputPath);
			Assert.Equal(@"bin\x86\Release\", webProject.ReleaseX86.OutputPath);
			Assert.True(webProject.ReleaseX86.IsRelease && webProject.ReleaseX86.IsX86 && !webProject.ReleaseX86.IsAnyCpu);
		}

		[Fact]
		public void WebProject_NeedsIisAndAUrl()
		{
			const string Project = "<Project><ProjectExtensions><WebProjectProperties><UseIIS>{0}</UseIIS><IISUrl>{1}</IISUrl></WebProjectProperties></ProjectExtensions></Project>";
			// A project is a web project only with UseIIS set to True and a non-blank IISUrl;
			// missing elements also give null.
			Assert.NotNull(WebProject.Create("a", "/p/a.csproj", string.Format(Project, "True", "http://localhost/a")));
			Assert.Null(WebProject.Create("a", "/p/a.csproj", string.Format(Project, "False", "http://localhost/a")));
			Assert.Null(WebProject.Create("a", "/p/a.csproj", string.Format(Project, "True", " ")));
			Assert.Null(WebProject.Create("a", "/p/a.csproj", "<Project />"));
			Assert.Null(ProjectPlatform.Create(null));
		}
	}
}
