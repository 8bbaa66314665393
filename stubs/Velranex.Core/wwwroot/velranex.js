// Stand-in of the Velranex.Core framework: saves a .NET stream in the browser under a file name.
window.downloadFileFromStream = async (fileName, streamReference) => {
    const url = URL.createObjectURL(new Blob([await streamReference.arrayBuffer()]));
    const anchor = document.createElement("a");
    anchor.href = url;
    anchor.download = fileName;
    anchor.click();
    URL.revokeObjectURL(url);
};
